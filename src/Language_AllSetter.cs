/*
 * Context-menu helpers that push every position, enable and mesh/material language component under
 * this object into its supported or unsupported state by calling goSup or goUnSup on each.
 */
using UnityEngine;

public class Language_AllSetter : MonoBehaviour
{
	[ContextMenu("SUP")]
	public void goSup()
	{
		ChangeForAll(true);
	}

	[ContextMenu("UNSUP")]
	public void goUnSup()
	{
		ChangeForAll(false);
	}

	private void ChangeForAll(bool sup)
	{
		// The default GetComponentsInChildren includes this object but skips inactive children, so
		// those keep their current state.
		Language_PosObj_Set[] posObj = GetComponentsInChildren<Language_PosObj_Set>();
		Language_Enabled_Set[] enObj = GetComponentsInChildren<Language_Enabled_Set>();
		Language_Mesh_Mat_Set[] meshMatObj = GetComponentsInChildren<Language_Mesh_Mat_Set>();
		if(posObj != null && posObj.Length > 0)
		{
			foreach (var item in posObj)
			{
				if (sup) item.goSup();
				else item.goUnSup();
			}
		}
		if(enObj != null && enObj.Length > 0)
		{
			foreach (var item in enObj)
			{
				if (sup) item.goSup();
				else item.goUnSup();
			}
		}
		if(meshMatObj != null && meshMatObj.Length > 0)
		{
			foreach (var item in meshMatObj)
			{
				if (sup) item.goSup();
				else item.goUnSup();
			}
		}
	}
}

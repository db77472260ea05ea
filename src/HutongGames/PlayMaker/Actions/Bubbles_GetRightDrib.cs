using UnityEngine;
using System;

namespace HutongGames.PlayMaker.Actions
{
	[ActionCategory("BOX_GameObject")]
	public class Bubbles_GetRightDrib : FsmStateAction
	{
		//hold type of lilChild
		public FsmInt typeOfLevel;
		
		//used for counting number of letter to get correct name of it
		public FsmInt letterNum;
		
		//Used for storing dribs for upper planel
		public FsmGameObject storeGO;
		//const value which used for loading
		private const string blobNamePart = "Blob_";
		
		private const string fluidNamePart = "Fluid_";
		
		private const string pathToPrefab = "PREFABS/MiniGames/BubblesGame/Bubbles/";

		public override void OnEnter ()
		{
			// Negative letter numbers fall back to letter 1.
			if(letterNum.Value <= -1)
			{
				letterNum.Value = 1;
			}
			
			//check for level type
			string fullPathToAssets = typeOfLevel.Value != 3 ? pathToPrefab + "Blobs/" + blobNamePart : pathToPrefab + "Fluids/" + fluidNamePart;
	
			//returning GO
			string letterWithoutSlash = Alphabets.instance.LetterColor[Alphabets.instance.getLetter(letterNum.Value)].Replace("/", string.Empty);
			// Level type 3 loads from Fluids and every other type from Blobs. '/' is stripped so
			// the colour name forms one file name. Resources.Load gives null when nothing matches.
			storeGO.Value = Resources.Load(fullPathToAssets + letterWithoutSlash) as GameObject;
			Finish ();
		}
		
	}
}

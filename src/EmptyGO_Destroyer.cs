using UnityEngine;

/// <summary>
/// Уничтожает объект, если у него не осталось дочерних объектов
/// </summary>
public class EmptyGO_Destroyer : MonoBehaviour
{
	/// <summary>
	/// Checked each frame, so the object goes as soon as its last child is gone.
	/// </summary>
	void Update ()
	{
		if(gameObject.transform.childCount == 0) Destroy (gameObject);
	}
}

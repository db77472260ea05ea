/*
 * Sits on each letter mesh; on tap it turns its numeric name into a letter, passes it to the
 * controller two levels up, and clicks.
 */
using UnityEngine;
public class Alphabet_Navigation_Letter : MonoBehaviour
{
	void OnMouseUpAsButtonMT()
	{
		transform.parent.parent.GetComponent<Alphabet_Navigation_Controller>().LetterTap(Alphabets.instance.getLetter(int.Parse(name)));
		Beldero.Utils.Audio.PlaySound("Click");
	}
}

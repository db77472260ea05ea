/*
 * Writes the purchase flag and the static lock and content counters into a Text every frame. The
 * object persists across scene loads, so the readout stays on screen.
 */
using UnityEngine;
using UnityEngine.UI;

public class CheckIgnoreWidget : MonoBehaviour {
    public Text textForBool;
  	public static int countOfFreeContent = -1;

    public static int lockObjCount = 0;
 	public static bool isFullVers = false;

    void Update() {
        textForBool.text = "Is product bought: " + Alphabets.instance.IsFullContent
        + " LockObjCount: " + lockObjCount
        + " isFull: " + isFullVers
        + " count: " + countOfFreeContent;
    }

    void Awake() {
        DontDestroyOnLoad(gameObject);
    }
}

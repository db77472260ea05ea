using System.Collections;
using UnityEngine;

namespace Beldero.Utils {
    /// <summary>
    /// The ScreenFader that changes scenes: it fades the screen out to its flash colour, then
    /// loads the scene.
    /// </summary>
    public class SceneFader : ScreenFader {
        public void LoadScene(int index) {
            StartCoroutine(FadeOutAndLoad(index));
        }

        private IEnumerator FadeOutAndLoad(int index) {
            dir = 1;
            yield return new WaitForSeconds(flash_duration);
            Application.LoadLevel(index);
        }
    }
}

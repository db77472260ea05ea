/*
 * Draws a full-screen colored quad whose alpha fades over flash_duration: it fades out when the
 * scene starts and fades again whenever other code sets the static dir. Start caches the duration
 * in FD, creates the material and, for direction 0, launches FadeUpdate. Update polls dir, copies
 * it into direction, restarts the timer and launches another FadeUpdate.
 */
using System.Collections;
using Beldero.Utils;
using UnityEngine;

public class ScreenFader : MonoBehaviour
{
    public bool fade_sounds;
    public AudioClip flash_sound;

    public static float FD;

    public Color flash_color = Color.white;

    public float flash_duration = 0.5f;
    private float flash_time_start = -1f;

    public Shader flash_shader;

    private Material flash_material;

    public int direction;
    public static int dir;

    private void Start()
    {
        FD = flash_duration;

        // Start also forces a garbage collection and unloads unused assets before the first fade.
        System.GC.Collect();

        Resources.UnloadUnusedAssets();

        if (flash_material == null)
        {
            if (flash_shader == null)
            {
                flash_shader = Shader.Find("Unlit/TintedTextureShader");
            }
            flash_material = Beldero.Utils.RuntimeAssets.MarkGC(new Material(flash_shader));
        }
        // A preset nonzero direction skips the automatic fade; -1 makes alpha fall from full to
        // zero.
        if (direction == 0)
        {
            direction = -1;
            flash_time_start = Time.time;
            StartCoroutine(FadeUpdate());
        }
    }

    private IEnumerator FadeUpdate()
    {
        while (direction != 0)
        {
            // Waiting for end of frame lets the quad be drawn after the frame's rendering, so it
            // covers the image.
            yield return new WaitForEndOfFrame();
            float flash_time = Time.time - flash_time_start;
            // Example: a duration of 0.5 with 0.2 s elapsed gives 0.4, which becomes 0.6 when
            // fading out.
            float alpha = Mathf.Clamp01(flash_time / flash_duration);
            if (direction < 0)
            {
                alpha = 1f - alpha;
            }

            if ((flash_time < flash_duration) && (alpha > 0f))
            {
                if (flash_material == null)
                {
                    if (flash_shader == null)
                    {
                        flash_shader = Shader.Find("Unlit/TintedTextureShader");
                    }
                    flash_material = Beldero.Utils.RuntimeAssets.MarkGC(new Material(flash_shader));
                }
                flash_material.color = flash_color.SetA(flash_color.a * alpha);
                flash_material.SetPass(0);
                GL.PushMatrix();
                GL.LoadOrtho();
                // The four vertices cover the 0..1 ortho space, which is the whole screen.
                GL.Begin(GL.QUADS);
                GL.TexCoord2(0f, 0f);
                GL.Vertex3(0f, 0f, 0f);
                GL.TexCoord2(0f, 1f);
                GL.Vertex3(0f, 1f, 0f);
                GL.TexCoord2(1f, 1f);
                GL.Vertex3(1f, 1f, 0f);
                GL.TexCoord2(1f, 0f);
                GL.Vertex3(1f, 0f, 0f);
                GL.End();
                GL.PopMatrix();
            }
            // After the duration, a direction above 1 steps down by one per frame to 0, which ends
            // the loop; 1 or a negative direction goes straight to 0.
            if (flash_time > flash_duration)
            {
                if (direction > 1)
                {
                    direction--;
                }
                else
                {
                    direction = 0;
                }
            }
        }
    }

    void Update()
    {
        if (dir != 0)
        {
            // dir is consumed and reset at once, so each request starts one fade.
            direction = dir;
            dir = 0;
            flash_time_start = Time.time;
            StartCoroutine(FadeUpdate());
        }
    }

}

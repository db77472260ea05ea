/*
 * Re-parents this object under the Interface object every frame. It applies one of two scale and
 * mask-camera layouts, chosen once at Start from the screen aspect ratio.
 */
using UnityEngine;

public class ChangeInAppPos : MonoBehaviour
{
    void Start()
    {
        // A 16:9 screen (about 1.78) clears the 1.7 threshold and gets the larger layout. A 4:3
        // screen (about 1.33) sets isIPad.
        if (Camera.main.aspect >= 1.7f)
        {
            isIPad = false;
        }
        else
        {
            isIPad = true;
        }       
    }

    bool isIPad;
    
    void Update()
    {
        GameObject inter = GameObject.Find("Interface");  //Embedded in the interface store
        GameObject maskCamera = GameObject.Find("MaskCamera");  // Support position camera for the menu of the iPad

        if (inter != null)
        {
            transform.parent = inter.transform;
        }      

        // Both branches place this object at local z -9900. They differ in scale (0.5 against
        // 0.7), in the mask camera's orthographic size, and in the mask camera's height.
        if (isIPad)
        {
            transform.localPosition = new Vector3(0, 0, -9900);
            transform.localScale = new Vector3(0.5f, 0.5f, 0.1f);           

            maskCamera.GetComponent<Camera>().orthographicSize = 350;
            maskCamera.transform.localPosition = new Vector3(-26f, 36, -10000);
        }
        else
        {
            transform.localPosition = new Vector3(0, 0, -9900);
            transform.localScale = new Vector3(0.7f, 0.7f, 0.1f);

            maskCamera.GetComponent<Camera>().orthographicSize = 450;
            maskCamera.transform.localPosition = new Vector3(-26f, 96, -10000);
        }
    }
}

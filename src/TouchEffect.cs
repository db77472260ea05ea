/*
 * Camera component that shows an effect object at the pointer while any touch is down and destroys
 * it half a second after touches end. The first touch frame calls CreateTouchGO, which matches
 * this camera to the main camera, hides TransparentFX from the main camera and spawns the effect
 * as a child. Later frames only move the effect.
 */
using System.Collections;
using UnityEngine;

public class TouchEffect : MonoBehaviour
{
    public GameObject effectTouch;
    
    private GameObject _touchGO;

    private void Update()
    {
        if (Input.touchCount > 0)
        {
            if (_touchGO)
            {
                var position = gameObject.GetComponent<Camera>().ScreenToWorldPoint(Input.mousePosition);
                position = new Vector3 (position.x, position.y, 5);
                
                _touchGO.transform.position = position;
            }
            else
            {
                CreateTouchGO();
            }
        }

        if (Input.touchCount <= 0)
        {
            if (_touchGO != null)
            {
                // The reference is cleared at once, so a new touch spawns a fresh effect while the
                // old one waits out its delay.
                StartCoroutine(DestroyTouchGO(_touchGO, 0.5f));
                _touchGO = null;
            }
        }
    }

    private void CreateTouchGO()
    {
        gameObject.GetComponent<Camera>().orthographicSize = Camera.main.orthographicSize;
        gameObject.GetComponent<Camera>().depth = Camera.main.depth + 10;
        
        // Clears only the TransparentFX bit of the main camera's mask, and nothing here sets it
        // back.
        Camera.main.cullingMask &= ~(1 << LayerMask.NameToLayer("TransparentFX"));
                
        var position = gameObject.GetComponent<Camera>().ScreenToWorldPoint(Input.mousePosition);
        position = new Vector3 (position.x, position.y, 5);
                
        effectTouch.transform.position = position;
        _touchGO = Instantiate(effectTouch);

        _touchGO.transform.parent = gameObject.transform;
        _touchGO.transform.position = position;
        _touchGO.SetActive(true);
    }
    
    private IEnumerator DestroyTouchGO(GameObject go, float waitTime)
    {
        yield return new WaitForSeconds(waitTime);

        Destroy(go);
        go = null;
    }
}

/*
 * MonoBehaviour that, every frame, sets the trail width of point and the scale of point's parent
 * according to whether thirdGame is active.
 */
using UnityEngine;

public class TouchParams : MonoBehaviour
{
    public GameObject firstGame;
    public GameObject secondGame;
    public GameObject thirdGame;
    public GameObject point;

    void Update()
    {
        var trailr = point.GetComponent<TrailRenderer>();
        var parent = point.transform.parent;

        // Third game active: width 390 with a 7x parent scale. Otherwise: width 130 with a 2x
        // parent scale.
        if (thirdGame.activeSelf)
        {
            trailr.startWidth = 390;
            parent.localScale = new Vector3(7, 7, 1);
        }
        else
        {
            trailr.startWidth = 130;
            parent.localScale = new Vector3(2, 2, 1);
        }
    }
}

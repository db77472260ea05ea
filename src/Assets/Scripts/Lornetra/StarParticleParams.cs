/*
 * PlayMaker action that instantiates starPrefab, parents it to the parent object and sets its
 * local position from the parent's name, then finishes in the same call. SetCorrectPosition checks
 * the name against a fixed list of substrings in order. The first match picks the x and y offset,
 * and every result keeps z at 10000.
 */
using HutongGames.PlayMaker;
using UnityEngine;

namespace Assets.Scripts.Lornetra
{
    /// <summary>
    /// Lists the action under this category in PlayMaker's action browser.
    /// </summary>
    [ActionCategory("Lornetra_Particle")] 
    public class StarParticleParams : FsmStateAction
    {
        public FsmGameObject parent;
        public FsmGameObject starPrefab;
        
        public override void OnEnter()
        {
            var star = Object.Instantiate(starPrefab.Value);

            // Parented first, so the local position set next is relative to parent.
            star.transform.SetParent(parent.Value.transform);
            star.transform.localPosition = SetCorrectPosition();

            Finish();
        }

        private Vector3 SetCorrectPosition()
        {
            // Fallback for names that match none of the checks below.
            var newPos = new Vector3(0, 0, 10000);
            
            // Contains is case-sensitive, and order decides overlaps: a name holding both YOG and
            // RAKETA gets (0, 135, 10000) because YOG is tested first.
            var startPivot = parent.Value.name;

            if (startPivot.Contains("GRUZOVIK"))
            {
                newPos = new Vector3(0, 562, 10000);
            }
            else if (startPivot.Contains("EZZ"))
            {
                newPos = new Vector3(0, -660, 10000);
            }
            else if (startPivot.Contains("ZAYAC"))
            {
                newPos = new Vector3(0, -200, 10000);
            }
            else if (startPivot.Contains("YOG"))
            {
                newPos = new Vector3(0, 135, 10000);
            }
            else if (startPivot.Contains("KOSHKA"))
            {
                // Example: a parent named KOSHKA_2 fails the earlier tests and gets (223, -94,
                // 10000).
                newPos = new Vector3(223, -94, 10000);
            }
            else if (startPivot.Contains("MASHINKA"))
            {
                newPos = new Vector3(700, 400, 10000);
            }
            else if (startPivot.Contains("RAKETA"))
            {
                newPos = new Vector3(0, 225, 10000);
            }
            else if (startPivot.Contains("TUCHKA"))
            {
                newPos = new Vector3(55, 300, 10000);
            }
            else if (startPivot.Contains("ULITKA"))
            {
                newPos = new Vector3(-67, -157, 10000);
            }
            else if (startPivot.Contains("SHCHENOK"))
            {
                newPos = new Vector3(0, -57, 10000);
            }
            else if (startPivot.Contains("PODJOMNIY_KRAN"))
            {
                newPos = new Vector3(180, 371, 10000);
            }
            else if (startPivot.Contains("MYSHKA"))
            {
                newPos = new Vector3(246, -64, 10000);
            }
            else if (startPivot.Contains("LOSS"))
            {
                newPos = new Vector3(-44, -91, 10000);
            }
            else if (startPivot.Contains("EXCAVATOR"))
            {
                newPos = new Vector3(-350, -170, 10000);
            }
            else if (startPivot.Contains("YULA"))
            {
                newPos = new Vector3(0, 230, 10000);
            }
            else if (startPivot.Contains("YAHTA")) newPos = new Vector3(0, 300, 10000);
            
            return newPos;
        }
    }
}

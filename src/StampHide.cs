/*
 * Broadcasts a show or hide request for the stamp only when the message key already has an entry.
 */
using UnityEngine;

public class StampHide : MonoBehaviour
{
    void EnabledStamp(bool enabled)
    {
        if (Messenger.eventTable.ContainsKey("mg_cpStampAction"))
        {
            Messenger.Broadcast<CPStampAction, bool>("mg_cpStampAction", CPStampAction.Show, enabled);
        }
    }
}

/*
 * One help page panel. On every HelpPageChange broadcast it closes unless it raised that broadcast
 * itself, and a newly selected page opens half a second later.
 */
using System;
using UnityEngine;

public class HelpTabBehavior : MonoBehaviour
{
    private EMOpenCloseMotion motion;
    private Boolean isSelected;

    private void Awake()
    {
        Messenger.AddListener(Messeages.HelpPageChange, StatusChanged);
    }

    private void StatusChanged()
    {
        if (isSelected) return;

        Motion.Close();
    }
    private void InvokeStatusChangeLogic()
    {
    }

    private EMOpenCloseMotion Motion
    {
        get
        {
            if(motion == null) motion = GetComponent<EMOpenCloseMotion>();
            return motion;
        }
    }

    public void ChangeStatus(Boolean changeStatus)
    {
        // isSelected is true only while the broadcast runs, so this page skips its own close while
        // every other listening page closes.
        isSelected = true;
        Messenger.Broadcast(Messeages.HelpPageChange);
        isSelected = false;

        Invoke("OpenState", 0.5f);
    }
    private void OpenState()
    {
        Motion.Open();
    }
}

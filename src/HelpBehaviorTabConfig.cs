/*
 * Pairs a help tab toggle with the content panel it shows, plus an index.
 */
using UnityEngine.UI;
using System;
using UnityEngine;

[Serializable]
public class HelpBehaviorTabConfig
{
    public UITab tab;
    public HelpTabBehavior tabContext;
    public Int32 index;
}

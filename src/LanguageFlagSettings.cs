/*
 * Links a flag sprite with the locale code it stands for.
 */
using System;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

[Serializable]
public class LanguageFlagSettings
{
    public Sprite flagSprite;
    public String locale;
}

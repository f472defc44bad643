/*
 * UI states that UIManager switches between; None is -1 and shows no menu.
 */
using UnityEngine;

public enum UIState
{
    None = -1,
    Menu,
    Trove,
    Settings,
    Playing,
    GameOver,
    Achievements,
    Advertisement
};

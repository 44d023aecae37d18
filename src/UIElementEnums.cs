/*
 * Defines navigation screens, UI event kinds, fit modes and interaction statuses as four enums,
 * each with implicit values counting from zero.
 */
using UnityEngine;

public enum eNavScreen
{
    Main,
    OpenFeint,
    OpenFeintX,
    Social,
    Analytics,
    /// <summary>
    /// The trailing comma is allowed in C# and adds no member.
    /// </summary>
    Utility,
}

public enum UIEventType
{
    ElementClosing,
    MessageBoxAnswered,
    MouseDown,
    MouseUp,
    IndirectlyFocused,
    Hovered,
    Focused,
    Unfocused,
    ButtonDown,
    ButtonClicked,
    ButtonDefocused,
    TextAreaSet,
    AnimationFinished,
    TutorialPageDone,
    TutorialSectionDone,
    TutorialDone,
    TutorialWaiting,
    TutorialFinishing,
}

public enum UIFit
{
    LETTERBOX,
    PILLARBOX,
    FIT
}

public enum UIStatus
{
    Idle,
    Down,
    DownIndirect
}

/*
 * Input events that can start an animation or tween, the direction to play it, and whether its
 * object is enabled before playing or disabled after playing.
 */
namespace AnimationOrTween
{
    public enum Trigger
    {
        OnClick,
        OnHover,
        OnPress,
        OnHoverTrue,
        OnHoverFalse,
        OnPressTrue,
        OnPressFalse,
        OnActivate,
        OnActivateTrue,
        OnActivateFalse,
        OnDoubleClick,
        OnSelect,
        OnSelectTrue,
        OnSelectFalse,
    }

    public enum Direction
	{
        Reverse = -1,
        Toggle = 0,
        Forward = 1,
    }

    /// <summary>
    /// Uses the same numbers as Direction: -1 for after reverse, 1 for after forward.
    /// </summary>
    public enum DisableCondition
	{
        DisableAfterReverse = -1,
        DoNotDisable = 0,
        DisableAfterForward = 1,
    }

    public enum EnableCondition
	{
        DoNothing = 0,
        EnableThenPlay = 1,
    }
}

// Stands in for LeanTween's LeanTweenType (the ease curves): the default (linear) and the eases the game names.
public enum LeanTweenType
{
    linear,
    easeInQuad,
    easeOutQuad,
    easeOutCubic,
    easeInOutSine,
    easeOutBack
}

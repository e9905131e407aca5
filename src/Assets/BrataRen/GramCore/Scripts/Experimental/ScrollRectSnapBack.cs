/*
 * Makes a scroll view that, after the user lets go, waits out its estimated inertial slide and
 * then tweens the content back to a stored snap position. SetContentPosition both stores that
 * target and jumps the content there at once. While the tween runs, movement is set to
 * Unrestricted so the elastic bounds do not pull against it, and Elastic is restored when it
 * completes. Starting a new drag cancels any running tween on the content.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class ScrollRectSnapBack : ScrollRect {
    Vector2 snapPosition;

    public void SetContentPosition(Vector2 snapPosition) {
        this.snapPosition = snapPosition;
        this.content.gameObject.GetComponent<RectTransform>().anchoredPosition = snapPosition;
    }

    public override void OnEndDrag(PointerEventData eventData) {
        base.OnEndDrag(eventData);
        LeanTween.move(this.content.gameObject.GetComponent<RectTransform>(), snapPosition, 0.8f).
            setEase(LeanTweenType.easeOutQuad).
            setDelay(GetDecelerationTime() * 1f).
            setOnStart(() => {
                StopMovement();
                this.movementType = MovementType.Unrestricted; }).
            setOnComplete(() => {
                this.movementType = MovementType.Elastic; });
    }

    /// <summary>
    /// Estimates the inertial slide time by stepping the current velocity down by decelerationRate
    /// per fixed timestep until its magnitude is at most 1.1, then summing those steps; zero
    /// velocity returns 0 at once.
    /// </summary>
    float GetDecelerationTime() {
        float toReturn = 0f;
        Vector2 tempVelocity = this.velocity;
        while (tempVelocity.magnitude > 1.1f) {
            toReturn += Time.fixedDeltaTime;
            tempVelocity *= Mathf.Pow(this.decelerationRate, Time.fixedDeltaTime);
        }
        return toReturn;
    }

    public override void OnBeginDrag(PointerEventData eventData) {
        this.movementType = MovementType.Elastic;
        base.OnBeginDrag(eventData);
        LeanTween.cancel(this.content.gameObject);
    }
}

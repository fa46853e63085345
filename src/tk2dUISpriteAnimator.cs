/*
 * Advances sprite animation by tk2dUITime.deltaTime instead of Unity's scaled frame time.
 */
using UnityEngine;

[AddComponentMenu("2D Toolkit/UI/Core/tk2dUISpriteAnimator")]
public class tk2dUISpriteAnimator : tk2dSpriteAnimator {
	public override void LateUpdate() {
		UpdateAnimation(tk2dUITime.deltaTime);
	}
}

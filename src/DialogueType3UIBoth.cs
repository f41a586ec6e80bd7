/*
 * Runs a paired left/right text panel: fades its canvas group in or out over half a second and
 * types two strings into their labels at the configured per-character speed.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using DG.Tweening.Core;

[Serializable]
public class DialogueType3UIBoth {
	public CanvasGroup group;
	public Text textLeft;
	public Text textRight;
	
	public Tweener ShowAll() {
		return group.DOFade(1, 0.5f);
	}

	public Tweener HideAll() {
		return group.DOFade(0, 0.5f);
	}
	
	/// <summary>
	/// Both labels are cleared and their tweens killed first, so old text never mixes in. Only the
	/// right tween is returned, so callers wait on that side.
	/// </summary>
	public Tween SetText(string left, string right) {
		textLeft.text = string.Empty;
		textLeft.DOKill();
		textLeft.DOText(left, left.Length * DialogueConfig.typeingSpeed);
		textRight.text = string.Empty;
		textRight.DOKill();
		return textRight.DOText(right, right.Length * DialogueConfig.typeingSpeed);
	}
}

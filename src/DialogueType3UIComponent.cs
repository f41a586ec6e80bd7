/*
 * Controls one speaker slot in a dialogue screen: a portrait image plus name and content panels
 * under a shared canvas group. SetImage must run before highlighting, because it caches the
 * portrait's RectTransform, start position, scale and height. It also derives the resting and
 * forward positions that the highlight tweens slide between. DOHighlight and UndoHighlight slide
 * and tint the portrait only when the state changes, and the show/hide methods fade each panel
 * over half a second.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using DG.Tweening.Core;
using DG.Tweening.Plugins.Options;

[Serializable]
public class DialogueType3UIComponent {
	public CanvasGroup group;
	public Image characterImage;
	public CanvasGroup nameGroup;
	public Text name;
	public CanvasGroup contentGroup;
	public Text content;
	[HideInInspector]
	public Vector2 transitionOffset = new Vector2(40, 40);
	[HideInInspector]
	public float transitionTime = 0.5f;

	private float originalHeight;
	private RectTransform rect;

	[HideInInspector]
	public Vector2 initStartPos;
	[HideInInspector]
	public Vector2 currStartPos;
	[HideInInspector]
	public Vector2 initEndPos;
	[HideInInspector]
	public Vector2 currEndPos;

	private Vector2 initScale;
	private bool bIsHighlighted;
	private bool bIsLeft;

	public void SetText(string nameText, string contentText) {
		name.text = nameText;
		content.DOKill();
		content.text = string.Empty;
		// Typing time counts only visible characters, so rich-text tags don't lengthen the typing.
		var visibleLength = StringUtility.GetLengthWithoutRichText(contentText);
		content.DOText(contentText, visibleLength * DialogueConfig.typeingSpeed);
	}

	public void SetImage(DialogueSprite sprite, bool IsLeft) {
		// The layout is captured on the first call only; later calls keep that side and baseline
		// even if IsLeft differs.
		if (rect == null) {
			rect = characterImage.GetComponent<RectTransform>();
			initStartPos = rect.anchoredPosition;
			if (IsLeft) {
				// Left speakers shift by the offset as given and right ones mirror it
				// horizontally, so (40,40) becomes (-40,40).
				initEndPos = initStartPos + transitionOffset;
			}
			else {
				var reversedOffset = transitionOffset;
				reversedOffset.x *= -1;
				initEndPos = initStartPos + reversedOffset;
			}
			bIsLeft = IsLeft;
			initScale = rect.localScale;
			originalHeight = rect.rect.height;
		}

		characterImage.sprite = sprite.sprite;
		// The sprite is sized to the cached height and keeps its aspect: a 300×400 sprite with
		// height 200 gives ratio 2 and size 150×200.
		var scaleRatio = characterImage.sprite.rect.height / originalHeight;
		var width = characterImage.sprite.rect.width / scaleRatio;
		var height = characterImage.sprite.rect.height / scaleRatio;
		rect.sizeDelta = new Vector2(width,height);
		// The sprite is placed at the position that matches the current highlight state. The other
		// end of the slide is then worked out from where it actually landed.
		if (bIsHighlighted) {
			sprite.SetImage(characterImage, initScale, initEndPos, bIsLeft);
			currEndPos = rect.anchoredPosition;
			if (bIsLeft) {
				currStartPos = currEndPos - transitionOffset;
			}
			else {
				var reversedOffset = transitionOffset;
				reversedOffset.y *= -1;
				currStartPos = currEndPos + reversedOffset;
			}
		}
		else {
			sprite.SetImage(characterImage, initScale, initStartPos, bIsLeft);
			currStartPos = rect.anchoredPosition;
			if (bIsLeft) {
				currEndPos = currStartPos + transitionOffset;
			}
			else {
				var reversedOffset = transitionOffset;
				reversedOffset.x *= -1;
				currEndPos = currStartPos + reversedOffset;
			}
		}
	}

	public void DOHighlight() {
		// The flag keeps repeated calls from restarting the tween.
		if (!bIsHighlighted) {
			rect.DOAnchorPos(currEndPos, transitionTime);
			characterImage.DOColor(Color.white, transitionTime);
			bIsHighlighted = true;
		}
	}

	public void UndoHighlight(Color darkColor) {
		if (bIsHighlighted) {
			rect.DOAnchorPos(currStartPos, transitionTime);
			characterImage.DOColor(darkColor, transitionTime);
			bIsHighlighted = false;
		}
	}

	public Tweener ShowAll() {
		// Also starts the content and name fades, but returns only the outer group's tween.
		ShowContent();
		ShowName();
		return group.DOFade(1, 0.5f);
	}

	public Tweener HideAll() {
		HideContent();
		HideName();
		return group.DOFade(0, 0.5f);
	}

	public Tweener ShowContent() {
		return contentGroup.DOFade(1, 0.5f);
	}

	public Tweener HideContent() {
		return contentGroup.DOFade(0, 0.5f);
	}

	public Tweener ShowName() {
		return nameGroup.DOFade(1, 0.5f);
	}

	public Tweener HideName() {
		return nameGroup.DOFade(0, 0.5f);
	}

	public Tweener ShowCharacter() {
		return characterImage.DOFade(1, 0.5f);
	}

	public Tweener HideCharacter() {
		return characterImage.DOFade(0, 0.5f);
	}
}

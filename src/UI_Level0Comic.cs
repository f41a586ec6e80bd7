/*
 * Plays an intro comic. Start turns each configured pack into a queued picture with its own queue
 * of captions. ShowUI fades in a black panel, waits one second, fades in a white panel and the
 * comic panel, types the first caption and sets isShow. While isShow holds, Update advances on the
 * Fire input or after overTime seconds. PlayComic types the next caption or crossfades to the next
 * picture; when none remain, it fades out and has the loading panel load Level1-1.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using UnityEngine.EventSystems;

public class UI_Level0Comic : MonoBehaviour {
  private Queue<ComicQueue> comicQueue = new Queue<ComicQueue>();

  [System.Serializable]
  public struct ComicPack {
    public Sprite sprite;
    public string[] texts;
  }

  public ComicPack[] comicPackArray;

  public CanvasGroup comicPanel;

  public Image comicView;

  public Text comicViewText;

  public bool isShow = false;

  public Image whitePanel;

  public Image blackPanel;

  public CanvasGroup thisCanvasGroup;

  public float timer = 0;

  /// <summary>
  /// Peek returns a copy of this struct, but textQueue is a reference, so dequeuing through Peek
  /// consumes the shared caption queue.
  /// </summary>
  public struct ComicQueue {
    public Sprite sprite;
    public Queue<string> textQueue;
  }

  public UI_LoadingScreenPanel loadingPanel;

  public float overTime = 30;

  // Use this for initialization
  void Start() {
    // create queue pack
    foreach (var pack in comicPackArray) {
      ComicQueue tmpComic;
      tmpComic = new ComicQueue();

      tmpComic.sprite = pack.sprite;
      tmpComic.textQueue = new Queue<string>();

      foreach (var textContent in pack.texts) {
        tmpComic.textQueue.Enqueue(textContent);
      }

      comicQueue.Enqueue(tmpComic);
    }
  }

  public void ShowUI() {
    thisCanvasGroup.alpha = 1;
    thisCanvasGroup.interactable = true;
    thisCanvasGroup.blocksRaycasts = true;

    blackPanel.DOFade(1, 0.2f).OnComplete(() => {
      // Invoke finds the method by name after one second, so renaming ShowUIStep2 breaks this
      // call.
      Invoke("ShowUIStep2", 1);
    });
  }

  private void ShowUIStep2() {
    whitePanel.DOFade(1, 0.5f).OnComplete(() => {
      comicView.sprite = comicQueue.Peek().sprite;
      comicPanel.DOFade(1, 0.2f).OnComplete(() => {
        comicViewText.text = string.Empty;
        comicViewText.DOKill();
        comicViewText.DOText(comicQueue.Peek().textQueue.Dequeue(), 0.5f);

        isShow = true;
      });
    });
  }

  // Update is called once per frame
  void Update() {
    if (isShow) {
      // set auto play
      timer += Time.deltaTime;

      if (PlayerInputsManager.instance.playerInputs.Fire.WasPressed) {
        PlayComic();
        timer = 0;
      }

      if (timer > overTime) {
        PlayComic();
        timer = 0;
      }
    }
  }

  private void PlayComic() {
    // Once the queue is empty, isShow stays set, but later presses fail this check and do nothing.
    if (comicQueue.Count > 0) {
      if (comicQueue.Peek().textQueue.Count > 0) {
        // Finishing the running tweens ends the previous typing before the next caption starts.
        comicView.DOComplete();
        comicViewText.DOComplete();

        comicViewText.text = string.Empty;
        comicViewText.DOText(comicQueue.Peek().textQueue.Dequeue(), 0.5f);
      } else {
        // The finished picture is dropped; the next one fades in with its first caption, and input
        // waits until that caption has started.
        comicQueue.Dequeue();
        if (comicQueue.Count > 0) {
          isShow = false;
          comicView.DOFade(0, 0.1f).OnComplete(() => {
            comicView.sprite = comicQueue.Peek().sprite;
            comicViewText.DOComplete();
            comicViewText.text = string.Empty;
            comicView.DOFade(1, 0.2f).OnComplete(() => {
              comicViewText.text = string.Empty;
              comicViewText.DOText(comicQueue.Peek().textQueue.Dequeue(), 0.5f);
              isShow = true;
            });
          });
        } else {
          comicPanel.DOFade(0, 0.2f).OnComplete(() => {
            Debug.Log("done");

            loadingPanel.levelToLoad = "Level1-1";
            loadingPanel.ShowUI();
          });
        }
      }
    }
  }
}

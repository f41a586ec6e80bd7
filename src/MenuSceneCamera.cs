/*
 * Cross-fades the camera Animator to a named state on layer 0, starting at a random point in the
 * clip.
 */
using UnityEngine;

public class MenuSceneCamera : MonoBehaviour
{
    private Animator thisAnimator;
    private void Awake()
    {
        thisAnimator = GetComponent<Animator>();
    }

    public void PlayCamera(string clipName)
    {
        thisAnimator.CrossFade(clipName, 0.01f, 0, Random.Range(0f, 1f));
    }
}

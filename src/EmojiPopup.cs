/*
 * Drives one emoji bubble. Init attaches it under the given handler, sets its sprite and position,
 * plays the pop-in animation and schedules FadeOut after idleTime seconds. ReturnToStack hands the
 * object back to that handler for reuse.
 */
using UnityEngine;
using UnityEngine.UI;

public class EmojiPopup : MonoBehaviour
{
    [SerializeField] Animator animator;

    [SerializeField] float idleTime;

    [SerializeField] Image emojiImage;
    [SerializeField] EmojiHandler parentEmojiHandler;

    RectTransform rectTransform;
    bool active;

    void Awake()
    {

    }
    void Update()
    {

    }

    public void Init(Sprite _sprite, EmojiHandler _parent)
    {
        parentEmojiHandler = _parent;

        emojiImage.sprite = _sprite;
        transform.SetParent(_parent.transform, false);
        if (rectTransform == null)
        {
            rectTransform = GetComponent<RectTransform>();
        }
        rectTransform.localPosition = new Vector2(0, -1.5f);

        active = true;

        animator.SetTrigger("PopIn");
        Invoke("FadeOut", idleTime);
    }
    public void FadeOut()
    {
        // The active flag makes FadeOut act only once per Init, and cancelling the pending Invoke
        // stops a second fade after an early one.
        if (active)
        {
            active = false;
            animator.SetTrigger("FadeOut");
            CancelInvoke("FadeOut");
        }
    }
    public void ReturnToStack()
    {
        parentEmojiHandler.ReturnEmojiToStack(gameObject);
    }
}

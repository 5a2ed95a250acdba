/*
 * Runs a full-screen fade through an Animator that other scripts reach through the static FadeOut
 * and FadeIn, usable once Start has stored the Animator. Animation events on the clips write
 * progress strings into the static colorScreenState for other scripts to poll. Update puts the
 * Animator on unscaled time while timeScale is 0, so fades still play during a pause.
 */
using UnityEngine;

public class ColorScreenController : MonoBehaviour
{
    // 自動入力
    private static Animator animator;

    // 他のスクリプトから
    public static string colorScreenState;

    private void Awake()
    {
        // Static fields persist across scene loads, so the state is cleared here before any fade
        // event writes it.
        colorScreenState = null;
    }

    private void Start()
    {
        animator = GetComponent<Animator>();
    }

    private void Update()
    {
        // タイムスケールごとにアップデートモードを変更する
        if (Time.timeScale == 0)
        {
            if (animator.updateMode != AnimatorUpdateMode.UnscaledTime)
            {
                animator.updateMode = AnimatorUpdateMode.UnscaledTime;
            }
        }
        else
        {
            if (animator.updateMode != AnimatorUpdateMode.Normal)
            {
                animator.updateMode = AnimatorUpdateMode.Normal;
            }
        }
    }

    // アニメーションイベント
    public void AnimationEventFadeOut1()
    {
        colorScreenState = "Fade Outing";
    }

    public void AnimationEventFadeOut2()
    {
        colorScreenState = "Fade Out";
    }

    public void AnimationEventFadeIn1()
    {
        colorScreenState = "Fade Ining";
    }

    public void AnimationEventFadeIn2()
    {
        colorScreenState = "Fade In";
    }

    // 他のスクリプトから
    public static void FadeOut()
    {
        // Checking the current state keeps a repeated call from restarting a fade that is already
        // playing.
        if (!animator.GetCurrentAnimatorStateInfo(0).IsName("Color Screen_Fade Out"))
        {
            animator.Play("Color Screen_Fade Out");
        }
    }

    public static void FadeIn()
    {
        if (!animator.GetCurrentAnimatorStateInfo(0).IsName("Color Screen_Fade In"))
        {
            animator.Play("Color Screen_Fade In");
        }
    }
}

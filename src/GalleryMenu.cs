/*
 * Runs a gallery screen where unlocked videos can be picked and played. While the gallery panel is
 * shown, Update copies each GameData.cg unlock flag onto the matching button every frame. Picking
 * a video uses two kinds of handler: a CGn handler loads clip "Video/CG/CG_n" from Resources into
 * the player, and CG swaps the button panel, back button and text for the player view. CGPlayer
 * swaps them back. Back runs a one-second fade back to the menu panel, and the isAction flag makes
 * the CG handlers ignore input while that fade runs.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Video;

public class GalleryMenu : MonoBehaviour
{
    public AudioClip audioClip;
    public GameObject menuPanel;
    public GameObject galleryPanel;
    public GameObject cgButtonPanel;
    public GameObject cgPlayer;
    public GameObject backButton;
    public GameObject galleryText;
    /// <summary>
    /// Button i is matched to GameData.cg[i] by index, so GameData.cg must have at least as many
    /// entries as this array.
    /// </summary>
    public GameObject[] cgButton;

    /// <summary>
    /// Holds the running back transition and stays non-null until it finishes, so repeated Back
    /// clicks start only one transition.
    /// </summary>
    private Coroutine coroutineBack;

    /// <summary>
    /// Set only during the back transition; CG and every CGn handler do nothing while it is true.
    /// </summary>
    private bool isAction;

    private void Start()
    {
        // Releasing the player's render texture discards its contents, so nothing is left on it
        // when the gallery opens.
        cgPlayer.GetComponent<VideoPlayer>().targetTexture.Release();
    }

    public void Update()
    {
        // The buttons are re-synced every frame rather than once, so a flag changed in GameData.cg
        // elsewhere shows up without an explicit refresh.
        if (galleryPanel.activeSelf)
        {
            for(int i = 0; i < cgButton.Length; i++)
            {
                cgButton[i].GetComponent<Button>().interactable = GameData.cg[i];

                // For example, if GameData.cg[3] is false, button 3 is not interactable and
                // switches to sprite swap, which can show a separate disabled sprite; an unlocked
                // button uses a colour tint instead.
                if(cgButton[i].GetComponent<Button>().interactable)
                {
                    cgButton[i].GetComponent<Button>().transition = Selectable.Transition.ColorTint;
                }
                else
                {
                    cgButton[i].GetComponent<Button>().transition = Selectable.Transition.SpriteSwap;
                }
            }
        }        
    }

    public void Back()
    {
        if (coroutineBack == null)
        {
            coroutineBack = StartCoroutine(IEnumeratorBack());
        }           
    }

    /// <summary>
    /// Fades in, waits one second of scaled time, and swaps the panels while the screen is covered.
    /// It then fades out and switches to music track 0. Because WaitForSeconds uses scaled time,
    /// this would stall if Time.timeScale were 0.
    /// </summary>
    IEnumerator IEnumeratorBack()
    {
        isAction = true;

        ColorScreenController.FadeIn();

        yield return new WaitForSeconds(1);

        menuPanel.SetActive(true);
        galleryPanel.SetActive(false);

        ColorScreenController.FadeOut();

        BGMController.ChangeMusic(0);

        isAction = false;
        // Clearing the handle lets Back start the transition again.
        coroutineBack = null;
    }

    public void CGPlayer()
    {
        // Closes the player view: clears the render texture and restores the button panel, back
        // button and text that CG hid.
        cgPlayer.GetComponent<VideoPlayer>().targetTexture.Release();
        cgPlayer.SetActive(false);
        cgButtonPanel.SetActive(true);
        backButton.SetActive(true);
        galleryText.SetActive(true);
    }

    public void CG()
    {
        // Only changes which panels are visible. The clip must already have been set by a CGn
        // handler for the player to have something to show.
        if (!isAction)
        {
            cgPlayer.SetActive(true);
            backButton.SetActive(false);
            galleryText.SetActive(false);
            cgButtonPanel.SetActive(false);
        }
    }

    public void CG0()
    {
        if (!isAction)
        {
            // The string concatenation gives the path "Video/CG/CG_0". Resources.Load returns null
            // if no VideoClip exists at that path, and the player then has no clip.
            cgPlayer.GetComponent<VideoPlayer>().clip = Resources.Load<VideoClip>("Video/CG/CG_" + 0);
        }
    }
    public void CG1()
    {
        if (!isAction)
        {
            cgPlayer.GetComponent<VideoPlayer>().clip = Resources.Load<VideoClip>("Video/CG/CG_" + 1);
        }
    }
    public void CG2()
    {
        if (!isAction)
        {
            cgPlayer.GetComponent<VideoPlayer>().clip = Resources.Load<VideoClip>("Video/CG/CG_" + 2);
        }
    }
    public void CG3()
    {
        if (!isAction)
        {
            cgPlayer.GetComponent<VideoPlayer>().clip = Resources.Load<VideoClip>("Video/CG/CG_" + 3);
        }
    }
    public void CG4()
    {
        if (!isAction)
        {
            cgPlayer.GetComponent<VideoPlayer>().clip = Resources.Load<VideoClip>("Video/CG/CG_" + 4);
        }
    }
    public void CG5()
    {
        if (!isAction)
        {
            cgPlayer.GetComponent<VideoPlayer>().clip = Resources.Load<VideoClip>("Video/CG/CG_" + 5);
        }
    }
    public void CG6()
    {
        if (!isAction)
        {
            cgPlayer.GetComponent<VideoPlayer>().clip = Resources.Load<VideoClip>("Video/CG/CG_" + 6);
        }
    }
    public void CG7()
    {
        if (!isAction)
        {
            cgPlayer.GetComponent<VideoPlayer>().clip = Resources.Load<VideoClip>("Video/CG/CG_" + 7);
        }
    }
    public void CG8()
    {
        if (!isAction)
        {
            cgPlayer.GetComponent<VideoPlayer>().clip = Resources.Load<VideoClip>("Video/CG/CG_" + 8);
        }
    }
    public void CG9()
    {
        if (!isAction)
        {
            cgPlayer.GetComponent<VideoPlayer>().clip = Resources.Load<VideoClip>("Video/CG/CG_" + 9);
        }
    }
    public void CG10()
    {
        if (!isAction)
        {
            cgPlayer.GetComponent<VideoPlayer>().clip = Resources.Load<VideoClip>("Video/CG/CG_" + 10);
        }
    }
    public void CG11()
    {
        if (!isAction)
        {
            cgPlayer.GetComponent<VideoPlayer>().clip = Resources.Load<VideoClip>("Video/CG/CG_" + 11);
        }
    }
    public void CG12()
    {
        if (!isAction)
        {
            cgPlayer.GetComponent<VideoPlayer>().clip = Resources.Load<VideoClip>("Video/CG/CG_" + 12);
        }
    }
    public void CG13()
    {
        if (!isAction)
        {
            cgPlayer.GetComponent<VideoPlayer>().clip = Resources.Load<VideoClip>("Video/CG/CG_" + 13);
        }
    }
    public void CG14()
    {
        if (!isAction)
        {
            cgPlayer.GetComponent<VideoPlayer>().clip = Resources.Load<VideoClip>("Video/CG/CG_" + 14);
        }
    }
    public void CG15()
    {
        if (!isAction)
        {
            // CG15 is the last handler, so clips with an index above 15 cannot be selected from
            // this menu.
            cgPlayer.GetComponent<VideoPlayer>().clip = Resources.Load<VideoClip>("Video/CG/CG_" + 15);
        }
    }
}

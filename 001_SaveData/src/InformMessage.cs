/*
 * Shows a text popup that hides itself after a timeout, first fading out when an alpha tween is
 * present. Show sets the text, activates the object and restarts StartShow, which counts time,
 * plays the fade and deactivates the object.
 */
using UnityEngine;
using System.Collections;

public class InformMessage : MonoSingleton<InformMessage>
{
    public UILabel messageUi;
    public float defaultShowTime = 2;

    TweenAlpha tweener;

    void Start()
    {
        gameObject.SetActive(false);
        // Setting the parent keeps the world scale, so the local scale is reset to one afterwards.
        transform.parent = WindowList.Instance.parentPanel.transform;
        transform.localScale = Vector3.one;

        tweener = GetComponent<TweenAlpha>();
        if (tweener == null)
        {
            tweener = GetComponentInChildren<TweenAlpha>();
        }
        if (tweener != null)
        {
            // Disabled so the fade does not play when the object is activated.
            tweener.enabled = false;
        }
    }

    public void Show(string messageString, float showTime = 0)
    {
        messageUi.text = messageString;
        gameObject.SetActive(true);
        if (showTime <= 0)
        {
            showTime = defaultShowTime;
        }
        // A newer message stops the earlier countdown or fade, so it shows for its own time.
        StopCoroutine("StartShow");
        if (tweener != null)
        {
            tweener.ResetToBeginning();
            tweener.enabled = false;
        }
        // Started by name so the StopCoroutine call above can stop it.
        StartCoroutine("StartShow", showTime);
    }

    IEnumerator StartShow(float showTime)
    {
        float timer = 0;
        while (true)
        {
            yield return null;
            timer += Time.deltaTime;
            if (timer >= showTime)
            {
                break;
            }
        }

        if (tweener != null)
        {
            tweener.PlayForward();
            // Waits for the tween to turn itself off when the fade finishes.
            while (tweener.enabled == true)
            {
                yield return null;
            }

           // Restores the starting alpha so the next message is visible.
           tweener.ResetToBeginning();            
        }

        gameObject.SetActive(false);

    }

}

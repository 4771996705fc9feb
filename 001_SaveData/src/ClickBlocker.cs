/*
 * Keeps a reference-counted block on its GameObject: the first SetActive(true) shows it and each
 * call adds to a count, while SetActive(false) lowers the count and, at zero, leaves the hide to
 * the next Update.
 */
using UnityEngine;

public class ClickBlocker : MonoSingleton<ClickBlocker>
{
    private int blockCount = 0;
    private float blockTimer = 0.0f;
    private float MaxBlockTime = 5.0f;

    private bool inactiveObj = false;

    protected override void OnSingletoneCreated()
    {

    }
    protected override void OnSingletoneWillDelete()
    {

    }

    void Start()
    {
        this.gameObject.SetActive(false);
    }

    public bool IsActive()
    {
        return NGUITools.GetActive(this.gameObject);
    }

    public void SetActive(bool active)
    {
        if (active)
        {
            if (blockCount == 0)
            {
                this.gameObject.SetActive(true);
                // The timer restarts only on the first request, so nested requests don't extend
                // the limit.
                blockTimer = 0.0f;
            }
            blockCount++;

            // Cancels a hide still pending from a release earlier in the same frame.
            inactiveObj = false;

        }
        else
        {
            blockCount--;

            if (blockCount <= 0)
            {
                // Clamps extra releases so the count never goes negative.
                blockCount = 0;

                inactiveObj = true;
            }
        }
    }

    void Update()
    {
        if (inactiveObj)
        {
            inactiveObj = false;
            this.gameObject.SetActive(false);
        }

        if (blockCount <= 0)
        {
            return;
        }

        blockTimer += Time.deltaTime;

        // Force-releases after five seconds of continuous blocking, about 300 frames at 60 fps.
        if (blockTimer >= MaxBlockTime)
        {
            Debug.LogWarning("ClickBlocker> force release...");
            blockCount = 0;
            this.gameObject.SetActive(false);
        }
    }
}

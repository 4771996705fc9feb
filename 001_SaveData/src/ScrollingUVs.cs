using UnityEngine;

public class ScrollingUVs : MonoBehaviour
{
    public int materialIndex = 0;
    public Vector2 uvAnimationRate = new Vector2(1.0f, 0.0f);
    public string textureName = "_MainTex";

    public bool repeat = true;
    private bool isEnabled = true;
    private Vector2 uvOffset = Vector2.zero;

    void LateUpdate()
    {
        if (!isEnabled)
            return;

        // The offset grows by rate times frame time, so a rate of 1 scrolls one full texture per
        // second.
        uvOffset += (uvAnimationRate * Time.deltaTime);
        if ((uvAnimationRate.x > 0 && uvOffset.x >= 1) ||
            (uvAnimationRate.x < 0 && uvOffset.x <= -1) ||
            (uvAnimationRate.y > 0 && uvOffset.y >= 1) ||
            (uvAnimationRate.y < 0 && uvOffset.y <= -1))
        {
            if (repeat)
            {
                // On crossing ±1 the offset steps back by one whole texture on each axis that
                // moves, so the scroll stays smooth. An axis with rate 0 is left as it is.
                Vector2 sign = new Vector2(MapToOneIfNotZero(uvAnimationRate.x),
                                           MapToOneIfNotZero(uvAnimationRate.y)) * -1;
                uvOffset = sign + uvOffset;
            }
            else
            {
                // Without repeat, scrolling stops once the offset passes ±1; the last offset is
                // still applied this frame.
                isEnabled = false;
            }
        }
        if (renderer.enabled)
        {
            // Accessing materials gives this renderer its own material copies, so other objects
            // sharing the material do not scroll.
            renderer.materials[materialIndex].SetTextureOffset(textureName, uvOffset);
        }
    }

    private float MapToOneIfNotZero(float v)
    {
        if (v == 0)
            return 0;
        else
            return (v > 0) ? 1 : -1;
    }
}

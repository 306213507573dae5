/*
 * Scrolls the renderer's main texture sideways, adding ScrollSpeed times the frame time to the
 * offset each frame.
 */
using UnityEngine;

public class ScrollingUVs : MonoBehaviour
{
    private float Offset;
    public float ScrollSpeed = 0.5f;

    void Update()
    {
        Offset = Offset + (Time.deltaTime * ScrollSpeed);
        GetComponent<Renderer>().material.mainTextureOffset = new Vector2(Offset, 0);
    }
}

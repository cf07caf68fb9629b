/*
 * Scrolls four layers of background clouds at their own speeds: the three front layers drift left
 * and the behind layer drifts right. A cloud that passes its layer's edge at a local x of ±20
 * jumps by its layer's total width. A layer of equal-width sprites placed edge to edge therefore
 * loops without gaps.
 */
using UnityEngine;

public class DynamicBGDBehaviour : MonoBehaviour
{
    public GameObject[] frontNearClouds;

    public GameObject[] frontMidClouds;

    public GameObject[] frontFarClouds;

    public GameObject[] behindClouds;

    public float frontNearCloudsSpeed = 1f;

    public float frontMidCloudsSpeed = 0.5f;

    public float frontFarCloudsSpeed = 0.25f;

    public float behindCloudsSpeed = 0.125f;

    private void Update()
    {
        foreach (GameObject cloud in frontNearClouds)
        {
            Vector3 localPosition = cloud.transform.localPosition;
            localPosition.x -= frontNearCloudsSpeed * Time.deltaTime;
            float wrapEdge = -20.0f;
            // The edge test reads the position from before this frame's move, so a cloud wraps one
            // frame after it crosses. The jump is sprite width times layer count; for example,
            // three clouds 10 wide at x = -20.1 move forward by 30 to about 9.9.
            if (cloud.transform.localPosition.x < wrapEdge)
            {
                // bounds.size is the renderer's world-space width but is added to a local x, so
                // the jump matches the layer's span only while the parent has unit x scale.
                localPosition.x += cloud.GetComponent<SpriteRenderer>().bounds.size.x * frontNearClouds.Length;
            }
            cloud.transform.localPosition = localPosition;
        }

        foreach (GameObject cloud in frontMidClouds)
        {
            Vector3 localPosition = cloud.transform.localPosition;
            localPosition.x -= frontMidCloudsSpeed * Time.deltaTime;
            float wrapEdge = -20.0f;
            if (cloud.transform.localPosition.x < wrapEdge)
            {
                localPosition.x += cloud.GetComponent<SpriteRenderer>().bounds.size.x * frontMidClouds.Length;
            }
            cloud.transform.localPosition = localPosition;
        }

        foreach (GameObject cloud in frontFarClouds)
        {
            Vector3 localPosition = cloud.transform.localPosition;
            localPosition.x -= frontFarCloudsSpeed * Time.deltaTime;
            float wrapEdge = -20.0f;
            if (cloud.transform.localPosition.x < wrapEdge)
            {
                localPosition.x += cloud.GetComponent<SpriteRenderer>().bounds.size.x * frontFarClouds.Length;
            }
            cloud.transform.localPosition = localPosition;
        }

        foreach (GameObject cloud in behindClouds)
        {
            Vector3 localPosition = cloud.transform.localPosition;
            localPosition.x += behindCloudsSpeed * Time.deltaTime;
            float wrapEdge = 20.0f;
            // The behind layer mirrors the front ones: it moves right and wraps back left once
            // past x = 20.
            if (cloud.transform.localPosition.x > wrapEdge)
            {
                localPosition.x -= cloud.GetComponent<SpriteRenderer>().bounds.size.x * behindClouds.Length;
            }
            cloud.transform.localPosition = localPosition;
        }
    }
}

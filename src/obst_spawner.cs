using UnityEngine;

public class obst_spawner : MonoBehaviour
{
    /// <summary>
    /// Assigned in the Inspector; nothing in this class reads it.
    /// </summary>
    public GameObject[] obstacles;
    // Start is called before the first frame update
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }
}

using UnityEngine;

public class IsInView : MonoBehaviour 
{

    private Renderer rend;

    // Use this for initialization
    void Start()
    {
        rend = GetComponent<Renderer>();
    }

    // Update is called once per frame
    void Update()
    {
        if (rend.isVisible)
        {
            Debug.Log("yep");
        }
        else
        {
            Debug.Log("nope");
        }
    }
}

using UnityEngine;

/// <summary>
/// Drags this transform opposite to the pointer's movement since the press, scaled by frame time.
/// </summary>
public class ScrollController : MonoBehaviour
{
    bool holding;
    Vector3 presspos;
    Vector3 newpos;
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        if (Input.GetMouseButtonDown(0))
        {
            holding = true;
            presspos = Input.mousePosition;
        }
        if (Input.GetMouseButtonUp(0))
        {
            holding = false;
        }
        if (holding)
        {
            newpos = Input.mousePosition;

            Vector3 temppos = presspos - newpos ;
            temppos.z = 0;
            transform.Translate(temppos*Time.deltaTime);
        }
    }
}

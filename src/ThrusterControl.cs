/*
 * Shows zero, one or two thruster objects for a level from 0 to 2.
 */
using UnityEngine;

public class ThrusterControl : MonoBehaviour
{
    public GameObject[] select;

    // Use this for initialization
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {

    }

    /// <summary>
    /// Level 0 hides both, 1 shows the first only and 2 shows both. Other values leave them
    /// unchanged, and select needs at least two entries.
    /// </summary>
    public void SelectThruster(int lev)
    {
        switch (lev)
        {
            case 0:
                select[0].SetActive(false);
                select[1].SetActive(false);
                break;
            case 1:
                select[0].SetActive(true);
                select[1].SetActive(false);
                break;
            case 2:
                select[0].SetActive(true);
                select[1].SetActive(true);
                break;
            default:
                break;
        }
    }
}

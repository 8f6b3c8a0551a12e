/*
 * At start, gives each listed object that has a Planet component the transforms of all the other
 * listed objects as shadow sources. Lists with more than ten entries, or with none, are skipped.
 */
using UnityEngine;

public class ShadowManager : MonoBehaviour
{
    public GameObject[] planet = new GameObject[10];

    void Start()
    {
        int i = -1;
        if (planet.Length > 10 || planet.Length <= 0)
            return;
        while (++i < planet.Length)
        {
            if (planet[i].GetComponent<Planet>())
            {
                int j = -1;
                int k = -1;
                planet[i].GetComponent<Planet>().setShadowNumber(planet.Length - 1);
                while (++j < planet.Length)
                {
                    if (j != i)
                    {
                        // k counts only entries other than i, so with four planets, planet 0 gets
                        // indices 0 to 2 for planets 1, 2 and 3.
                        planet[i].GetComponent<Planet>().setShadow(planet[j].transform, ++k);
                    }
                }
            }
        }
    }
}

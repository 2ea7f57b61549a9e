/*
 * Runs for about one second of frame time, then disables itself, so Update stops, and relies on a
 * one-second Invoke to switch back on.
 */
using UnityEngine;

public class Blood_test : MonoBehaviour
{

    private bool bool_blood = true;
    private float life = 1;

    private void Update()
    {
        life -= Time.deltaTime;
        if (life < 0)
        {
            if (bool_blood)
            {
                enabled = false;
                bool_blood = false;
                Invoke("Reenable", 1);
            }
            else
            {
                enabled = true;
                bool_blood = true;
            }
            life = 1;

        }
    }

    private void Reenable()
    {
        enabled = true;
        bool_blood = true;
    }
}

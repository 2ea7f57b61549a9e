/*
 * Declares two empty, parameterless methods on a MonoBehaviour component.
 */
using UnityEngine;

public class ModelOnAction : MonoBehaviour
{
    private void OnAttackEffect()
    {
    }

    void OnAttackAnimationEvent()
    {
    }
}

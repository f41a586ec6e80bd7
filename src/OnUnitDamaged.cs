/*
 * Base for components that react to a damage amount through UnitDamaged.
 */
using UnityEngine;

public abstract class OnUnitDamaged : MonoBehaviour
{
    public abstract void UnitDamaged(float amount);
}

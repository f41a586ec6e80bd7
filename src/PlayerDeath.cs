/*
 * Runs UnitDeath's handling, then tells the active character's CharacterSystem the player died.
 */
using UnityEngine;

public class PlayerDeath : UnitDeath
{
    PlayerSystem playerSystem;

    // Start is called before the first frame update
    new void Start()
    {
        base.Start();
        playerSystem = GetComponent<PlayerSystem>();
    }

    public override void Death(float damageForce, Vector3 damagePosition, Vector3 damageDir, float explosiveRadius)
    {
        base.Death(damageForce, damagePosition, damageDir, explosiveRadius);

        // Indexes by currentChar's numeric value, so CharacterList order must match the enum.
        playerSystem.CharacterList[(int)playerSystem.currentChar].character.PlayerDeath();
    }
}

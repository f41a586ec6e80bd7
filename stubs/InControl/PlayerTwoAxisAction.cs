// Stand-in for InControl (not its code): PlayerTwoAxisAction, a 2D value from four PlayerActions (negative/positive X and Y).
using UnityEngine;

namespace InControl
{
    public class PlayerTwoAxisAction
    {
        readonly PlayerAction negativeX, positiveX, negativeY, positiveY;

        public PlayerTwoAxisAction(PlayerAction negativeXAction, PlayerAction positiveXAction, PlayerAction negativeYAction, PlayerAction positiveYAction)
        {
            negativeX = negativeXAction; positiveX = positiveXAction; negativeY = negativeYAction; positiveY = positiveYAction;
        }

        public float X => positiveX.Value - negativeX.Value;
        public float Y => positiveY.Value - negativeY.Value;

        // Degrees clockwise from +Y (up), in [0, 360); 0 when there is no input.
        public float Angle
        {
            get
            {
                float x = X, y = Y;
                if (x == 0f && y == 0f) return 0f;
                float a = Mathf.Atan2(x, y) * Mathf.Rad2Deg;
                return a < 0f ? a + 360f : a;
            }
        }
    }
}

/*
 * States of a play session: running, won, lost or paused.
 */
using UnityEngine;

public enum GameState
{
    RUN,
    WIN,
    LOSE,
    Pause
}

// Stand-in for Cinemachine (not its code): exists only so the game's `using Cinemachine;` resolves; no game file names a Cinemachine type.
using UnityEngine;

namespace Cinemachine
{
    public class CinemachineVirtualCamera : MonoBehaviour
    {
    }
}

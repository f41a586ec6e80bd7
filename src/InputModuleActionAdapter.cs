/*
 * On start, points the attached InControl input module's submit, cancel and move actions at the
 * shared player inputs; without the module it does nothing.
 */
using UnityEngine;

public class InputModuleActionAdapter : MonoBehaviour {
    void Start() {
        var module = GetComponent<InControl.InControlInputModule>();
        if (module != null) {
            module.SubmitAction = PlayerInputsManager.instance.playerInputs.Submit;
            module.CancelAction = PlayerInputsManager.instance.playerInputs.Cancel;
            module.MoveAction = PlayerInputsManager.instance.playerInputs.Move;
        }
    }
}

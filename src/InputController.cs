/*
 * Reads keyboard and button state. Escape requests a pause and no input unpauses. Fire is the Fire
 * button, or any key press that produces typed text and is not Escape or Tab, while Color Change
 * is not held.
 */
using UnityEngine;

public class InputController : MonoBehaviour {

  // +++ Class Methods +++ //

  // Pause
  public bool CheckForPauseInput () {
    if (Input.GetKeyDown(KeyCode.Escape)) {
      return true;
    }
    return false;
  }

  public bool CheckForUnpauseInput () {
		return false;
  }

  // Special
  public bool GetFireKeyInput () {

    if (Input.GetButtonDown("Fire")) {
      return true;
    }

    if (!Input.GetButton("Color Change") && (!CheckReservedKeyInput()) && Input.anyKeyDown && Input.inputString != string.Empty) {
      return true;
    }

    return false;

  }
  
  // +++ Class Methods +++ //

  private bool CheckReservedKeyInput () {
    
    if (Input.GetKeyDown(KeyCode.Escape)) {
      return true;
    }
    
    if (Input.GetKeyDown(KeyCode.Tab)) {
      return true;
    }

    return false;
  }

}

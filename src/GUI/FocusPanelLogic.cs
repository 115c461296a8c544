/*
 * Declares a MonoBehaviour with no fields or methods, so attaching it adds no behavior.
 */
using UnityEngine;

namespace FocusPanelLogic {
	public class ShowDock : MonoBehaviour {

	}
}

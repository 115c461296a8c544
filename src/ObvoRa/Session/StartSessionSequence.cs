/*
 * Declares StartSessionSequence, a MonoBehaviour in the ObvoRa namespace with no members.
 */
using UnityEngine;

namespace ObvoRa
{
	public class StartSessionSequence : MonoBehaviour 
	{
		
	}
}

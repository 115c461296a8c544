/*
 * Logs the user out by clearing the user model, the user's keys and the stored user data, in that
 * order.
 */
using UnityEngine;

namespace VELLANEX.Security
{
	public class UserController_Logout : MonoBehaviour
	{
		public static UserController_Logout use;

		void Awake()
		{
			use = this;
		}//Awake

		public void ClickLogout()
		{
			UserModel.use.ClearUser();
			KeyModel.use.ClearUserKeys();
			LSDModel.use.ClearUserData();
		}//ClickLogout
	}//UserController_Logout
}//namespace VELLANEX

/*
 * Holds the signed-in user's identity and session data on a Unity component and tells subscribers
 * when it changes. SetAuthorizedUser fills the fields from an authentication response plus the
 * submitted credentials and sets the authorized flag, while ClearUser resets the fields and clears
 * the flag; both raise OnUserChange only after every field is updated.
 */
using System;
using UnityEngine;

namespace VELLANEX.Security
{
	public class UserModel : MonoBehaviour
	{
		public static UserModel use;

		public event Action OnUserChange;

		public bool userIsAuthorized
		{
			get
			{
				return this._userIsAuthorized;
			}//get
		}
		private bool _userIsAuthorized;

		public int userID;

		public string email;
		public string password;

		public string sessionID;
		public DateTime sessionExpiration;
		public string sessionToken;

		public string firstName;
		public string lastName;
		public string phoneNumber;

		public void SetAuthorizedUser(APIData_AuthenticateUser2 response, string submittedEmail, string submittedPassword)
		{
			this.userID = response.UserId;

			this.sessionID = response.SessionId;
			// If the expiration text fails to parse, TryParse stores DateTime.MinValue rather than
			// throwing.
			DateTime.TryParse(response.Expiration, System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.None, out this.sessionExpiration);
			this.sessionToken = response.SessionToken;

			this.firstName = response.FirstName;
			this.lastName = response.LastName;
			this.phoneNumber = response.PhoneNumber;

			this.email = submittedEmail;
			this.password = submittedPassword;

			this._userIsAuthorized = true;

			// The event is null when nothing has subscribed.
			if(this.OnUserChange != null)
			{
				this.OnUserChange();
			}//if
		}//SetAuthorizedUser

		public void ClearUser()
		{
			// -1 means no user is loaded.
			this.userID = -1;

			this.sessionID = string.Empty;
			this.sessionExpiration = new DateTime();
			this.sessionToken = string.Empty;

			this.firstName = string.Empty;
			this.lastName = string.Empty;
			this.phoneNumber = string.Empty;

			this._userIsAuthorized = false;

			if(this.OnUserChange != null)
			{
				this.OnUserChange();
			}//if
		}//ClearUser
	}//UserModel
}//namespace VELLANEX.Security

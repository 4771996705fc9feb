// Stand-in for the social sign-in service's user record (see SignInService).
namespace SignIn
{
	public class SignInUser
	{
		public string id;
		public string name;
		public bool installed;
	}
}

// Stand-in of the Firebase SDK: the app's instance id. It registers with no service, so the token is null.
namespace Firebase.Service.InstanceId
{
	public class InstanceId
	{
		public static InstanceId SharedInstance { get; } = new InstanceId();

		public string Token { get { return null; } }
	}
}

// Stand-in for Unibill's billing platforms.
namespace Unibill.Impl
{
	public enum BillingPlatform
	{
		GooglePlay,
		AmazonAppstore,
		AppleAppStore,
		MacAppStore,
		WindowsPhone8,
		UnityEditor,
	}
}

/// <summary>
/// Declares a service that shows video and interstitial ads and reports whether a named one is
/// ready.
/// </summary>
public interface IAdsController : IService
{
	void ShowVideo();
	void ShowInterstitial();
	bool IsReady(string name);
}

// Stand-in for GameFramework's LoadBinaryCallbacks and its delegates (outside library, not served by NuGet): the members the game calls.
namespace GameFramework.Resource
{
    public delegate void LoadBinarySuccessCallback(string binaryAssetName, byte[] binaryBytes, float duration, object userData);

    public delegate void LoadBinaryFailureCallback(string binaryAssetName, LoadResourceStatus status, string errorMessage, object userData);

    /// <summary>
    /// What the resource loader calls when a binary load ends. The success callback is required,
    /// the failure callback may be null.
    /// </summary>
    public sealed class LoadBinaryCallbacks
    {
        public LoadBinaryCallbacks(LoadBinarySuccessCallback loadBinarySuccessCallback, LoadBinaryFailureCallback loadBinaryFailureCallback = null)
        {
            if (loadBinarySuccessCallback == null)
            {
                throw new GameFrameworkException("Load binary success callback is invalid.");
            }

            LoadBinarySuccessCallback = loadBinarySuccessCallback;
            LoadBinaryFailureCallback = loadBinaryFailureCallback;
        }

        public LoadBinarySuccessCallback LoadBinarySuccessCallback
        {
            get;
        }

        public LoadBinaryFailureCallback LoadBinaryFailureCallback
        {
            get;
        }
    }
}

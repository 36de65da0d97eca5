using Amazon.Runtime;
using Amazon.Runtime.Internal;

namespace Amazon.CognitoIdentity
{
    /// <summary>
    /// Callback invoked when an asynchronous Cognito Identity operation completes.
    /// </summary>
    /// <param name="result">An instance of <see cref="Amazon.CognitoIdentity.AmazonCognitoIdentityResult{TResponse}"/> that encapsulates
    ///                      either a valid response or an error from the asynchronous operation.</param>
    public delegate void AmazonCognitoIdentityCallback<TResponse>(AmazonCognitoIdentityResult<TResponse> result);
}

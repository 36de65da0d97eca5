// Stands in for the AWS mobile SDK's AmazonCognitoIdentityResult<TResponse> (not in the AWSSDK.Core package): what an
// asynchronous Cognito Identity call hands its callback, the response or the exception, with the caller's state.
using System;

namespace Amazon.CognitoIdentity
{
	public class AmazonCognitoIdentityResult<TResponse>
	{
		public TResponse Response { get; private set; }
		public Exception Exception { get; private set; }
		public object State { get; private set; }

		public AmazonCognitoIdentityResult(TResponse response, Exception exception, object state)
		{
			Response = response;
			Exception = exception;
			State = state;
		}
	}
}

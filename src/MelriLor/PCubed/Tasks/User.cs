/*
 * Builds ServerTaskMachine instances for user sign-in flows by creating task objects and wiring
 * them together. Straight flows pass their tasks to AddLinearSuccessServerTasks, which chains them
 * in array order. Branching flows register every task with AddServerTasks and then call
 * LinkServerTask with a task and two follow-ups; going by the note in CreateSignInWith, the third
 * argument is the branch taken on failure. Each factory call returns a new machine with fresh
 * tasks.
 */
using MelriLor.PCubed;
using MelriLor.PCubed.Services;
using UnityEngine;

namespace MelriLor.PCubed.Tasks
{
	/// <summary>
     /// This class aggregates other classes for standard user login flows.
     /// </summary>
	public static class UserLoginTaskMachineFactory
    {
		/// <summary>
		/// Gets the auto-login user and logs in. Only if that login fails does it check the token
		/// failure, authenticate again and log in a second time. Run order comes from the links,
		/// not from the array order passed to AddServerTasks.
		/// </summary>
		public static ServerTaskMachine CreateAutoLogin()
		{
			ServerTaskMachine tm = new ServerTaskMachine();
			
			UserGetUserForAutoLoginTask getusertask = new UserGetUserForAutoLoginTask();
			UserLoginTask loginusertaskfirst = new UserLoginTask();
			UserLoginCheckTokenFailureTask checktaskfailure = new UserLoginCheckTokenFailureTask();
			UserAuthTask authtask = new UserAuthTask();
			UserLoginTask loginusertasksecond = new UserLoginTask();
			
			tm.AddServerTasks(new ServerTask[] {getusertask, authtask, loginusertaskfirst, checktaskfailure, loginusertasksecond});
			
			tm.LinkServerTask(getusertask, loginusertaskfirst, null);
			tm.LinkServerTask(loginusertaskfirst, null, checktaskfailure);
			tm.LinkServerTask(checktaskfailure, authtask, null);
			tm.LinkServerTask(authtask, loginusertasksecond, null);
			
			return tm;
		}

		/// <summary>
		/// Same start as CreateAutoLogin, but with no token check or re-authentication after a
		/// failed login.
		/// </summary>
		public static ServerTaskMachine CreateAutoLoginNoReAuth()
		{
			ServerTaskMachine tm = new ServerTaskMachine();
			tm.AddLinearSuccessServerTasks(new ServerTask[] {
																		new UserGetUserForAutoLoginTask(), 
																		new UserLoginTask()
			});
			return tm;
		}

		/// <summary>
		/// Upgrade runs last in the chain, after the anonymous-user check and authentication.
		/// </summary>
		public static ServerTaskMachine CreateUpgrade()
		{
			ServerTaskMachine tm = new ServerTaskMachine();
			tm.AddLinearSuccessServerTasks(new ServerTask[] {
																		new UserIsAnonymousUserLoggedIn(), 
																		new UserAuthTask(),
																		new UserUpgradeUserTask()
			});
			return tm;
		}
		
		/// <summary>
		/// Authenticates and then attaches a service, with no login step.
		/// </summary>
		public static ServerTaskMachine CreateAttach()
		{
			ServerTaskMachine tm = new ServerTaskMachine();
			tm.AddLinearSuccessServerTasks(new ServerTask[] {
			                                                            new UserAuthTask(), 
			                                                            new UserAttachServiceTask()
			});
			return tm;
		}
		
		/// <summary>
		/// Authenticate, then log in, with no fallback branch.
		/// </summary>
		public static ServerTaskMachine CreateSimpleLogin()
		{
			ServerTaskMachine tm = new ServerTaskMachine();
			tm.AddLinearSuccessServerTasks(new ServerTask[] {
			                                                            new UserAuthTask(), 
			                                                            new UserLoginTask()
			});
			return tm;
		}
		
		/// <summary>
		/// Authenticates and tries a login. On failure it checks for a logged-in anonymous user: if
		/// one is found it upgrades that user; otherwise it creates an authenticated user and logs
		/// in again.
		/// </summary>
		public static ServerTaskMachine CreateSignInWith()
		{
			ServerTaskMachine tm = new ServerTaskMachine();
			
			UserAuthTask authtask = new UserAuthTask();
			UserLoginTask loginusertaskfail = new UserLoginTask();
			UserIsAnonymousUserLoggedIn isAnonymousUserLoggedIn = new UserIsAnonymousUserLoggedIn();
			UserUpgradeUserTask upgradeUserTask = new UserUpgradeUserTask();
			UserLoginCreateAuthenticatedUserTask createAuthUserTask = new UserLoginCreateAuthenticatedUserTask();
			UserLoginTask loginusertasksecond = new UserLoginTask();
			
			tm.AddServerTasks(new ServerTask[] {authtask, loginusertaskfail, isAnonymousUserLoggedIn, upgradeUserTask, createAuthUserTask, loginusertasksecond});
			
			tm.LinkServerTask(authtask, loginusertaskfail, null);
			tm.LinkServerTask(loginusertaskfail, null, isAnonymousUserLoggedIn); // Anonymous login failure shouldn't cause an error
			tm.LinkServerTask(isAnonymousUserLoggedIn, upgradeUserTask, createAuthUserTask);
			tm.LinkServerTask(createAuthUserTask, loginusertasksecond, null);
			
			return tm;
		}
    }
	
	/// <summary>
	/// Overrides only the login action, so the callback, service and token it receives go straight
	/// to UserService.UpgradeUser.
	/// </summary>
	public class UserUpgradeUserTask : UserLoginTaskBase
	{
        public UserUpgradeUserTask() { }
        protected override void DoLoginAction(UserService.UserServiceCallback callback, string service, string token)
		{
			// The service is looked up on each call rather than cached in the task.
			UserService us = CoreObjectManager.ServiceManager.GetService<UserService>();
			us.UpgradeUser(callback, service, token);
        }
    }
}

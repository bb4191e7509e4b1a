// Stand-in for the PCubed SDK: the error a request ended with.
namespace MelriLor.PCubed
{
	public enum Error
	{
		NoError,
		ServiceUnavailable,
		Unknown,
		InternalError,
		InvalidSession,
		ExpiredSession,
		OldAppVersion,
		HTTPUnhandled,
		PCubedTimeOut,
		UserBanned,
		StorePurchaseInvalid,
	}
}

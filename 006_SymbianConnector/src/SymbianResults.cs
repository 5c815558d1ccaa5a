/*
 * Status codes for opening contacts and installing a service: zero means success, negative values
 * name failures.
 */
namespace SymbianConnector
{
	public enum OpenContactsResult : int
	{
		DBOpened = 0,
		NoDevices = -1,
		NoService = -2,
		DeviceNotConnected = -3
	}

	public enum InstallServiceResult : int 
	{ 
		Installed = 0,
		NoDevices = -1, 
		DeviceNotFound = -2, 
		UnknownError = -3
	}


}

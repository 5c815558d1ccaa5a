using SymbianConnector;
using Xunit;

namespace PhoneControl.Tests
{
	public class SymbianContactsTests
	{
		[Fact]
		public void OpenWithNoDeviceConnectedGivesNoDevices()
		{
			SymbianContacts oContacts = new SymbianContacts();
			Assert.Equal(OpenContactsResult.NoDevices, oContacts.OpenContacts(null));
			Assert.Equal(0, oContacts.ConnectedDevices);
		}
	}
}

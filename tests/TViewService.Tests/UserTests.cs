/*
 * Exercises sessions and user management through the shared in-process handler. A request without
 * a live session is refused, and logoff ends a session. A logon sent in two TCP writes is still
 * parsed. Users can be added, edited by uniqueID and deleted, while a duplicate or empty user ID
 * is refused.
 */
using System.Linq;
using TViewService;
using Xunit;

namespace TViewService.Tests
{
    /// <summary>
    /// These tests share the fixture's handler and user store with every other class in the
    /// collection.
    /// </summary>
    [Collection("service")]
    public class UserTests
    {
        private readonly ServiceFixture service;

        public UserTests(ServiceFixture service)
        {
            this.service = service;
        }

        [Fact]
        public void RequestsNeedAnActiveSessionWhichLogoffEnds()
        {
            // A request with no SessionId set is answered with TViewSessionExpired instead of a
            // user list.
            Assert.IsType<TViewSessionExpired>(service.Send(new TViewGetAllUsers()));
            long session = service.Logon();
            TViewUserList users = Assert.IsType<TViewUserList>(service.Send(new TViewGetAllUsers { SessionId = session }));
            Assert.Contains(users.allUsers, u => u.userID == "admin");
            Assert.IsType<TViewLogoffAck>(service.Send(new TViewLogoffMessage { SessionId = session }));
            Assert.IsType<TViewSessionExpired>(service.Send(new TViewGetAllUsers { SessionId = session }));
        }

        [Fact]
        public void ALogonSentInTwoPiecesIsReadWhole()
        {
            // A raw connection is used instead of Send so the test controls when each half of the
            // request is written.
            using (System.Net.Sockets.TcpClient client = new System.Net.Sockets.TcpClient("127.0.0.1", service.Port))
            {
                byte[] data = TViewClientRequest.Serialize(new TViewLogonMessage { UserID = "admin", Password = "admin" });
                // NoDelay sends the first half at once instead of holding it back to merge with
                // later data.
                client.NoDelay = true;
                client.GetStream().Write(data, 0, data.Length / 2);
                // longer than the service waits between looks for a new client
                System.Threading.Thread.Sleep(1500);
                client.GetStream().Write(data, data.Length / 2, data.Length - data.Length / 2);
                System.IO.MemoryStream reply = new System.IO.MemoryStream();
                client.GetStream().CopyTo(reply);
                Assert.IsType<TViewLogonSuccessful>(TViewServerResponse.Deserialize(reply.ToArray()));
            }
        }

        [Fact]
        public void AddEditAndDeleteUser()
        {
            long session = service.Logon();
            Assert.IsType<TViewAddUserSuccessful>(service.Send(new TViewAddUser { SessionId = session, UserID = "operator", Password = "one" }));
            // A second add with the same user ID is refused even though the password differs.
            Assert.IsType<TViewAddUserUnsuccessful>(service.Send(new TViewAddUser { SessionId = session, UserID = "operator", Password = "two" }));
            Assert.IsType<TViewAddUserUnsuccessful>(service.Send(new TViewAddUser { SessionId = session, UserID = "", Password = "two" }));
            Assert.NotEqual(0, service.Logon("operator", "one"));

            // Edit and delete address a user by uniqueID, so it is looked up from the user list by
            // user ID.
            string id = ((TViewUserList)service.Send(new TViewGetAllUsers { SessionId = session })).allUsers.Single(u => u.userID == "operator").uniqueID;
            Assert.IsType<TViewUpdateSuccessful>(service.Send(new TViewEditUser { SessionId = session, uniqueID = id, Password = "two" }));
            // After the edit the old password no longer logs on.
            Assert.Equal(0, service.Logon("operator", "one"));
            Assert.NotEqual(0, service.Logon("operator", "two"));
            TViewUpdateUnsuccessful refused = Assert.IsType<TViewUpdateUnsuccessful>(service.Send(new TViewEditUser { SessionId = session, uniqueID = "none", Password = "x" }));
            // An unknown uniqueID is refused with a non-empty reason.
            Assert.False(string.IsNullOrEmpty(refused.errorReason));

            Assert.IsType<TViewUpdateSuccessful>(service.Send(new TViewDeleteUser { SessionId = session, uniqueID = id }));
            // Deleting the user removes its logon, and the collection's user store is left as it
            // was before this test.
            Assert.Equal(0, service.Logon("operator", "two"));
        }
    }
}

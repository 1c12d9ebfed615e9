using System.Linq;
using Evtaria.DataAccess.EA;
using Evtaria.DataAccess.EA.AccessControl;
using Evtaria.DataAccess.EA.Database;
using Evtaria.DataAccess.EA.Events;
using Evtaria.DataAccess.EA.Messages;
using Evtaria.DataAccess.EA.Policies;
using Evtaria.Models.AccessControl;
using Evtaria.Models.Profiles;
using Evtaria.Xml.Events;
using Evtaria.Xml.Policies;
using Xunit;

namespace BackEnd.Tests.DataAccess
{
    /// <summary>
    /// What became of an event's policies, as the kernel records it and a user may read it.
    /// </summary>
    public class PolicyTriggerTests
    {
        static PolicyTriggerTests()
        {
            DataAccessDatabase.Connect();
        }

        [Fact]
        public void ATriggerStatusIsRecordedAndShownToUsersOnThePolicyAccessList()
        {
            int nEventId = DataAccessDatabase.NewId(), nAclId = DataAccessDatabase.NewId();
            int nUserId = DataAccessDatabase.NewId(), nOtherUserId = DataAccessDatabase.NewId();
            int nPolicyId;
            using (MMEADataContext context = BaseDataManager.GetDataContext())
            {
                var policy = new Policy { Name = "Disk full", Active = true, AccessControlItemID = nAclId };
                context.Policies.InsertOnSubmit(policy);
                context.SubmitChanges();
                nPolicyId = policy.ID;
                context.PolicyExecutionJournals.InsertOnSubmit(new PolicyExecutionJournal { EventID = nEventId, PolicyID = nPolicyId, EventType = (int)EventSourceTypes.UserInboundEvent });
                context.AccessControlLists.InsertOnSubmit(new AccessControlList { AccessControlItemID = nAclId, AccountID = nUserId, AccountType = (int)AccountType.Profile, Permission = 1 });
                context.SubmitChanges();
            }

            EventsDataManager.UpdateEventTriggerStatus((int)EventSourceTypes.UserInboundEvent, nEventId, nPolicyId, (int)TriggerStatuses.DuplicateSuppressed, 42, 0);

            PolicyTriggerInfo trigger = PolicyDataManager.GetTriggeredPolicies(nUserId, false, nEventId, EventSourceTypes.UserInboundEvent).Single();
            Assert.Equal(TriggerStatuses.DuplicateSuppressed, trigger.TriggerStatus);
            Assert.Equal(42, trigger.ExecutionInfo.ResultId);
            Assert.Empty(PolicyDataManager.GetTriggeredPolicies(nOtherUserId, false, nEventId, EventSourceTypes.UserInboundEvent));
            Assert.Single(PolicyDataManager.GetTriggeredPolicies(nOtherUserId, true, nEventId, EventSourceTypes.UserInboundEvent));
            Assert.Empty(PolicyDataManager.GetTriggeredPolicies(nUserId, true, nEventId, EventSourceTypes.ConnectorEvent));
        }

        [Fact]
        public void AnInboundMessageIsReadWithItsSenderAndItsTriggeredPolicies()
        {
            int nMessageId, nProfileId, nPolicyId;
            string strText = "ACK " + DataAccessDatabase.NewId();
            using (MMEADataContext context = BaseDataManager.GetDataContext())
            {
                var sender = new MMPROFILE { PROFNAME = "sender" + DataAccessDatabase.NewId() };
                var policy = new Policy { Name = "Reply", Active = true };
                context.MMPROFILEs.InsertOnSubmit(sender);
                context.Policies.InsertOnSubmit(policy);
                context.SubmitChanges();
                var message = new MMINBOUND { MSGTEXT = strText, MEDIATYPE = "SMS", USERID = sender.ID };
                context.MMINBOUNDs.InsertOnSubmit(message);
                context.SubmitChanges();
                nMessageId = message.ID; nProfileId = sender.ID; nPolicyId = policy.ID;
                context.PolicyExecutionJournals.InsertOnSubmit(new PolicyExecutionJournal { EventID = nMessageId, PolicyID = nPolicyId, EventType = (int)EventSourceTypes.UserInboundEvent });
                context.SubmitChanges();
            }

            Message read = MessageDataManager.GetMessage(ScopeTypes.System, new UserInfo { Id = nProfileId }, true, nMessageId, MessageDirection.Inbound);
            Assert.Equal(strText, read.Text);
            Assert.Equal(nProfileId, read.UserId);
            Assert.Equal(nPolicyId, read.TriggeredPolicies.Single().PolicyId);
            // The system scope needs no user, with the details loaded too.
            Assert.Equal(nPolicyId, MessageDataManager.GetMessage(ScopeTypes.System, null, true, nMessageId, MessageDirection.Inbound).TriggeredPolicies.Single().PolicyId);
            Assert.Equal(nMessageId, MessageDataManager.GetMessagesInbound(ScopeTypes.System, null, true, new MessageSearchCriteria { Direction = MessageDirection.Inbound, MessageTextContains = strText }, true).Single().ID);
        }
    }
}

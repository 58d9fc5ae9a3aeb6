using FrontCaldaLiaService;
using LoyaltyBlueService;
using Xunit;

// All tests share port 80 of 127.0.0.1, so none run in parallel.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace FrontCaldaLiaService.Tests
{
    public class CaldaLiaServiceTests
    {
        const string MID = "M001", TID = "T01";

        [Fact]
        public void FailedCallRepliesMinus99()
        {
            Assert.StartsWith("-99|", CaldaLiaService.WebService_TestHost(MID, TID));
        }

        [Fact]
        public void HostCheck()
        {
            using (StandIn.Start())
                Assert.Equal("0|M001|T01", CaldaLiaService.WebService_TestHost(MID, TID));
        }

        [Fact]
        public void CardPoints()
        {
            using (StandIn.Start())
            {
                // Expects cards.txt to give 1000000001 120 points and 1000000003 3500 points,
                // unactivated; an unknown card gives 1|.
                Assert.Equal("0|120", CaldaLiaService.WebService_GetCardPoint("1000000001"));
                Assert.Equal("0|3500|N", CaldaLiaService.WebService_GetCardPointAndStatus("1000000003"));
                Assert.StartsWith("1|", CaldaLiaService.WebService_GetCardPoint("9999"));
            }
        }

        [Fact]
        public void CardActivation()
        {
            using (StandIn.Start())
            {
                // Fresh state holds no activated card with this citizen ID, so N turns to Y only
                // after the activation.
                Assert.Equal("0|N", CaldaLiaService.WebService_CheckDupCitizenID("1101700203451"));
                Assert.Equal("0|1000000002", CaldaLiaService.WebService_CardActivate(MID, TID, "1000000002", "1101700203451", "0811111111"));
                Assert.Equal("0|Y", CaldaLiaService.WebService_CardIsActivated("1000000002"));
                Assert.Equal("0|Y", CaldaLiaService.WebService_CheckDupCitizenID("1101700203451"));
                // Refused as already active; that check comes before the citizen ID check, so the
                // new ID and phone go unread.
                Assert.StartsWith("1|", CaldaLiaService.WebService_CardActivate(MID, TID, "1000000002", "3100500112233", "0822222222"));
            }
        }

        [Fact]
        public void CardByPhoneCarriesAnyText()
        {
            const string Phone = "08 1&2=3#4 ทดสอบ";
            using (StandIn.Start())
            {
                CaldaLiaService.WebService_CardActivate(MID, TID, "1000000001", "1101700203451", Phone);
                Assert.Equal("0|1000000001", CaldaLiaService.WebService_GetCardNoByPhone(Phone));
                // Unencoded, '&' would cut the stored phone down to this.
                Assert.StartsWith("1|", CaldaLiaService.WebService_GetCardNoByPhone("08 1"));
            }
        }

        [Fact]
        public void Batches()
        {
            using (StandIn.Start())
            {
                CaldaLiaService.WebService_InsertBatchPOS(0, 1, MID, TID, 7);
                Assert.Equal("0|8", CaldaLiaService.WebService_InsertBatchPOS(0, 1, MID, TID, 8));
                Assert.Equal("0|8", CaldaLiaService.WebService_GetLastBatchIDPOS(MID, TID));
            }
        }

        [Fact]
        public void Sales()
        {
            using (StandIn.Start())
            {
                Assert.Equal("0|1", CaldaLiaService.WebService_InsertTransPOS(11, 2, 3, 2, 50, MID, TID, 1));
                Assert.Equal("0|1", CaldaLiaService.WebService_CommitTransPOS("1", "INV01"));
                // Offline data is stored already committed and takes the next ID.
                Assert.Equal("0|2", CaldaLiaService.WebService_SaveOfflineData(MID, TID, 1, 12, 2));
            }
        }

        [Fact]
        public void VoidsAndReversals()
        {
            using (StandIn.Start())
            {
                CaldaLiaService.WebService_InsertTransPOS(11, 2, 3, 2, 50, MID, TID, 1);
                CaldaLiaService.WebService_CommitTransPOS("1", "INV01");
                // The void moves transaction 1 to the end of the list as void, where
                // ReversalVoidPOS finds it as the newest void of batch 1 and recommits it.
                Assert.Equal("0|1", CaldaLiaService.WebService_VoidTransPOS(MID, TID, 1, 1, "1000000001", "1", "100.00"));
                Assert.Equal("0|1", CaldaLiaService.WebService_ReversalVoidPOS(MID, TID, 1, 1));
                CaldaLiaService.WebService_InsertTransPOS(12, 2, 3, 2, 30, MID, TID, 1);
                // Reversing pending transaction 2 deletes it, so its later commit finds nothing
                // pending.
                Assert.Equal("0|2", CaldaLiaService.WebService_ReversalPOS(MID, TID, 1, 1));
                Assert.StartsWith("1|", CaldaLiaService.WebService_CommitTransPOS("2", "INV02"));
            }
        }

        [Fact]
        public void BatchAndDayEndCheck()
        {
            using (StandIn.Start())
            {
                CaldaLiaService.WebService_InsertTransPOS(11, 2, 3, 2, 50, MID, TID, 1);
                CaldaLiaService.WebService_CommitTransPOS("1", "INV01");
                CaldaLiaService.WebService_SaveOfflineData(MID, TID, 1, 12, 2);
                // Only committed transactions of batch 1 for this MID and TID are summed; the
                // reply starts 0| when SummaryPoint equals that sum, 50, and always carries the
                // sum.
                Assert.Equal("0|50", CaldaLiaService.WebService_VerifyBatchPOS(MID, TID, 1, "100.00", "50"));
                Assert.Equal("1|50", CaldaLiaService.WebService_VerifyDayEndPOS(MID, TID, 1, "100.00", "60"));
            }
        }

        [Fact]
        public void DiscountCheck()
        {
            using (StandIn.Start())
            {
                CaldaLiaService.WebService_CardActivate(MID, TID, "1000000001", "1101700203451", "0811111111");
                // Activation comes first since a discount needs an activated card and a positive
                // quantity; the reply echoes code and quantity.
                Assert.Equal("0|CP10|2", CaldaLiaService.WebService_ValidateDiscount(MID, TID, 1, 1, 2, "CP10", "1000000001", "", "T1"));
                // A null card number travels as an empty value, so the card is found by phone.
                Assert.Equal("0|CP10|1", CaldaLiaService.WebService_ValidateDiscount(MID, TID, 1, 1, 1, "CP10", null, "0811111111", "T1"));
            }
        }
    }
}

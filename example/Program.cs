/*
 * Runs one customer's till sequence through CaldaLiaService with fixed IDs, printing each reply;
 * the insert reply is kept because its second '|' field names the transaction to commit.
 */
using System;
using FrontCaldaLiaService;

// The calls a till makes for one customer, each reply printed on its own line.
string szMID = "M001", szTID = "T01", szCardNo = "1000000001", szPhoneNo = "0812345678";
int iBatchID = 1;

Console.WriteLine(CaldaLiaService.WebService_TestHost(szMID, szTID));
Console.WriteLine(CaldaLiaService.WebService_GetCardPoint(szCardNo));
Console.WriteLine(CaldaLiaService.WebService_CardActivate(szMID, szTID, szCardNo, "1101700203451", szPhoneNo));
Console.WriteLine(CaldaLiaService.WebService_GetCardNoByPhone(szPhoneNo));
Console.WriteLine(CaldaLiaService.WebService_InsertBatchPOS(0, 1, szMID, szTID, iBatchID));
string szTrans = CaldaLiaService.WebService_InsertTransPOS(1, 1, 1, 1, 20, szMID, szTID, iBatchID);
Console.WriteLine(szTrans);
// A reply without '|' has no second field, so the index throws here.
Console.WriteLine(CaldaLiaService.WebService_CommitTransPOS(szTrans.Split('|')[1], "INV0001"));
Console.WriteLine(CaldaLiaService.WebService_VerifyBatchPOS(szMID, szTID, iBatchID, "100.00", "20"));

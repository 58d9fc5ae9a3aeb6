/*
 * Wraps one remote loyalty web service as a set of static calls, each sending a single HTTP GET
 * and handing back the raw response text. Every public method builds a query string naming the
 * remote operation in its Method parameter and passing the caller's values, with string values
 * URL-encoded through UrlArg and int values written in directly. It then appends that query to the
 * one shared endpoint address, downloads the reply as UTF-8 and returns it unparsed. Any exception
 * is caught and turned into a string beginning with -99|, so none of these methods throw to their
 * callers. The methods share no state but the endpoint address and can be called in any order.
 */
using System;
using System.Text;
using System.Net;

namespace FrontCaldaLiaService
{
    public static class CaldaLiaService
    {
        /// <summary>
        /// Endpoint shared by every method; each query string is appended to it directly, so it
        /// must not already contain a '?'. It points at the local machine, so every call needs the
        /// service to be reachable there.
        /// </summary>
        static string szWsUrl_BlueService = "http://127.0.0.1/WebLoyaltyBlueService/public/Loyalty_BlueCardService.aspx";

        /// <summary>
        /// Escapes one value for use in a query string so reserved characters cannot split or add
        /// parameters. For example "12 34&amp;x" becomes "12+34%26x". A null value gives null,
        /// which string.Format then writes as an empty value, so "CardNo=" is still sent.
        /// </summary>
        private static string UrlArg(string szValue)
        {
            return WebUtility.UrlEncode(szValue);
        }

        /// <summary>
        /// Asks the service for a card's points. For card "123" the request is the endpoint
        /// followed by "?Method=GetCardPoint&amp;CardNo=123", and the body of the reply is returned
        /// as-is.
        /// </summary>
        public static string WebService_GetCardPoint(string szCardNo)
        {
            string szParam = "?Method={0}&CardNo={1}";
            // The operation name is a literal and is not escaped; only the caller's value goes
            // through UrlArg.
            string szFormat = string.Format(szParam, "GetCardPoint", UrlArg(szCardNo));
            try
            {
                // A new WebClient is created for each request and disposed by the using block, so
                // no client or connection setting carries over between calls.
                using (WebClient wc = new WebClient())
                {
                    // Set before downloading so the reply bytes are decoded as UTF-8 instead of
                    // the client's default encoding.
                    wc.Encoding = Encoding.UTF8;
                    return wc.DownloadString(szWsUrl_BlueService + szFormat);
                }
            }
            catch (Exception ex)
            {
                // Adding ex to a string uses ex.ToString(), so the text after "-99|" holds the
                // exception type, message and stack trace. It may span several lines and contain
                // further '|' characters, so only the prefix is a fixed format.
                return "-99|" + ex;
            }
        }

        /// <summary>
        /// Looks up a card number from a phone number, using the same request and error pattern
        /// with a PhoneNo parameter.
        /// </summary>
        public static string WebService_GetCardNoByPhone(string szPhoneNo)
        {
            string szParam = "?Method={0}&PhoneNo={1}";
            string szFormat = string.Format(szParam, "GetCardNoByPhone", UrlArg(szPhoneNo));
            try
            {
                using (WebClient wc = new WebClient())
                {
                    wc.Encoding = Encoding.UTF8;
                    return wc.DownloadString(szWsUrl_BlueService + szFormat);
                }
            }
            catch (Exception ex)
            {
                return "-99|" + ex;
            }
        }

        /// <summary>
        /// Sends five string values, each escaped separately, so characters such as '&amp;' or
        /// spaces inside one value cannot spill into the next parameter.
        /// </summary>
        public static string WebService_CardActivate(string szMID, string szTID, string szCardNo, string szCitizenID, string szPhoneNo)
        {
            string szParam = "?Method={0}&MID={1}&TID={2}&CardNo={3}&CitizenID={4}&PhoneNo={5}";
            string szFormat = string.Format(szParam, "CardActivate", UrlArg(szMID), UrlArg(szTID), UrlArg(szCardNo), UrlArg(szCitizenID), UrlArg(szPhoneNo));
            try
            {
                using (WebClient wc = new WebClient())
                {
                    wc.Encoding = Encoding.UTF8;
                    return wc.DownloadString(szWsUrl_BlueService + szFormat);
                }
            }
            catch (Exception ex)
            {
                return "-99|" + ex;
            }
        }

        /// <summary>
        /// Same shape as WebService_GetCardPoint; only the Method name differs, and it is
        /// CardIsActivated here.
        /// </summary>
        public static string WebService_CardIsActivated(string szCardNo)
        {
            string szParam = "?Method={0}&CardNo={1}";
            string szFormat = string.Format(szParam, "CardIsActivated", UrlArg(szCardNo));
            try
            {
                using (WebClient wc = new WebClient())
                {
                    wc.Encoding = Encoding.UTF8;
                    return wc.DownloadString(szWsUrl_BlueService + szFormat);
                }
            }
            catch (Exception ex)
            {
                return "-99|" + ex;
            }
        }

        /// <summary>
        /// Sends a single CitizenID parameter; an empty or null ID still produces a request with an
        /// empty value.
        /// </summary>
        public static string WebService_CheckDupCitizenID(string szCitizenID)
        {
            string szParam = "?Method={0}&CitizenID={1}";
            string szFormat = string.Format(szParam, "CheckDupCitizenID", UrlArg(szCitizenID));
            try
            {
                using (WebClient wc = new WebClient())
                {
                    wc.Encoding = Encoding.UTF8;
                    return wc.DownloadString(szWsUrl_BlueService + szFormat);
                }
            }
            catch (Exception ex)
            {
                return "-99|" + ex;
            }
        }

        /// <summary>
        /// Same query as the card point lookup, but with the operation name GetCardPointAndStatus.
        /// </summary>
        public static string WebService_GetCardPointAndStatus(string szCardNo)
        {
            string szParam = "?Method={0}&CardNo={1}";
            string szFormat = string.Format(szParam, "GetCardPointAndStatus", UrlArg(szCardNo));
            try
            {
                using (WebClient wc = new WebClient())
                {
                    wc.Encoding = Encoding.UTF8;
                    return wc.DownloadString(szWsUrl_BlueService + szFormat);
                }
            }
            catch (Exception ex)
            {
                return "-99|" + ex;
            }
        }

        public static string WebService_InsertTransPOS(int iTransactionID, int iComputerID, int iSessionID, int iSessionComputerID, int iRedeemLoyalty, string szMID, string szTID, int iBatchID)
        {
            string szParam = "?Method={0}&TransactionID={1}&ComputerID={2}&SessionID={3}&SessionComputerID={4}&RedeemLoyalty={5}&MID={6}&TID={7}&BatchID={8}";
            // The five ints are formatted straight into the query without UrlArg. Digits and a
            // minus sign need no escaping, so for example TransactionID=-5 is sent as is.
            string szFormat = string.Format(szParam, "InsertTransPOS", iTransactionID,iComputerID,iSessionID,iSessionComputerID,iRedeemLoyalty, UrlArg(szMID), UrlArg(szTID), iBatchID);
            try
            {
                using (WebClient wc = new WebClient())
                {
                    wc.Encoding = Encoding.UTF8;
                    return wc.DownloadString(szWsUrl_BlueService + szFormat);
                }
            }
            catch (Exception ex)
            {
                return "-99|" + ex;
            }
        }

        /// <summary>
        /// Mixes escaped strings (MID, TID) with raw ints (RedeemLoyalty, StandID, BatchID) in one
        /// query.
        /// </summary>
        public static string WebService_InsertBatchPOS(int iRedeemLoyalty, int iStandID, string szMID, string szTID, int iBatchID)
        {
            string szParam = "?Method={0}&RedeemLoyalty={1}&StandID={2}&MID={3}&TID={4}&BatchID={5}";
            string szFormat = string.Format(szParam, "InsertBatchPOS", iRedeemLoyalty, iStandID, UrlArg(szMID), UrlArg(szTID), iBatchID);
            try
            {
                using (WebClient wc = new WebClient())
                {
                    wc.Encoding = Encoding.UTF8;
                    return wc.DownloadString(szWsUrl_BlueService + szFormat);
                }
            }
            catch (Exception ex)
            {
                return "-99|" + ex;
            }
        }

        public static string WebService_VoidTransPOS(string szMID, string szTID, int iBatchID, int iStandID, string szCardNo, string szTransID, string szTransBalance)
        {
            string szParam = "?Method={0}&MID={1}&TID={2}&BatchID={3}&StandID={4}&CardNo={5}&TransID={6}&TransPrice={7}";
            // szTransBalance is sent under the query key TransPrice, so the parameter name and the
            // key the service sees differ.
            string szFormat = string.Format(szParam, "VoidTransPOS", UrlArg(szMID), UrlArg(szTID),iBatchID,iStandID, UrlArg(szCardNo),UrlArg(szTransID),UrlArg(szTransBalance));
            try
            {
                using (WebClient wc = new WebClient())
                {
                    wc.Encoding = Encoding.UTF8;
                    return wc.DownloadString(szWsUrl_BlueService + szFormat);
                }
            }
            catch (Exception ex)
            {
                return "-99|" + ex;
            }
        }

        /// <summary>
        /// Sends MID, TID, BatchID and StandID. WebService_ReversalVoidPOS builds exactly the same
        /// query with a different Method value.
        /// </summary>
        public static string WebService_ReversalPOS(string szMID, string szTID, int iBatchID, int iStandID)
        {
            string szParam = "?Method={0}&MID={1}&TID={2}&BatchID={3}&StandID={4}";
            string szFormat = string.Format(szParam, "ReversalPOS", UrlArg(szMID), UrlArg(szTID), iBatchID, iStandID);
            try
            {
                using (WebClient wc = new WebClient())
                {
                    wc.Encoding = Encoding.UTF8;
                    return wc.DownloadString(szWsUrl_BlueService + szFormat);
                }
            }
            catch (Exception ex)
            {
                return "-99|" + ex;
            }
        }

        /// <summary>
        /// szSumSalePrice and szSumRedemptionPoint are passed as already formatted strings and only
        /// escaped here, so their number format is set by the caller. They are sent as SummaryPrice
        /// and SummaryPoint.
        /// </summary>
        public static string WebService_VerifyDayEndPOS(string szMID, string szTID, int iBatchID, string szSumSalePrice, string szSumRedemptionPoint)
        {
            string szParam = "?Method={0}&MID={1}&TID={2}&BatchID={3}&SummaryPrice={4}&SummaryPoint={5}";
            string szFormat = string.Format(szParam, "VerifyDayEndPOS", UrlArg(szMID), UrlArg(szTID), iBatchID, UrlArg(szSumSalePrice), UrlArg(szSumRedemptionPoint));
            try
            {
                using (WebClient wc = new WebClient())
                {
                    wc.Encoding = Encoding.UTF8;
                    return wc.DownloadString(szWsUrl_BlueService + szFormat);
                }
            }
            catch (Exception ex)
            {
                return "-99|" + ex;
            }
        }

        /// <summary>
        /// Identical to WebService_VerifyDayEndPOS except for the Method value, VerifyBatchPOS.
        /// </summary>
        public static string WebService_VerifyBatchPOS(string szMID, string szTID, int iBatchID, string szSumSalePrice, string szSumRedemptionPoint)
        {
            string szParam = "?Method={0}&MID={1}&TID={2}&BatchID={3}&SummaryPrice={4}&SummaryPoint={5}";
            string szFormat = string.Format(szParam, "VerifyBatchPOS", UrlArg(szMID), UrlArg(szTID), iBatchID, UrlArg(szSumSalePrice), UrlArg(szSumRedemptionPoint));
            try
            {
                using (WebClient wc = new WebClient())
                {
                    wc.Encoding = Encoding.UTF8;
                    return wc.DownloadString(szWsUrl_BlueService + szFormat);
                }
            }
            catch (Exception ex)
            {
                return "-99|" + ex;
            }
        }

        /// <summary>
        /// Takes the transaction and invoice identifiers as strings and escapes both, so they need
        /// not be numeric.
        /// </summary>
        public static string WebService_CommitTransPOS(string szTransID, string szInvoiceID)
        {
            string szParam = "?Method={0}&TransID={1}&InvoiceID={2}";
            string szFormat = string.Format(szParam, "CommitTransPOS", UrlArg(szTransID), UrlArg(szInvoiceID));
            try
            {
                using (WebClient wc = new WebClient())
                {
                    wc.Encoding = Encoding.UTF8;
                    return wc.DownloadString(szWsUrl_BlueService + szFormat);
                }
            }
            catch (Exception ex)
            {
                return "-99|" + ex;
            }
        }

        /// <summary>
        /// Sends the same parameters as WebService_ReversalPOS, with the operation ReversalVoidPOS.
        /// </summary>
        public static string WebService_ReversalVoidPOS(string szMID, string szTID, int iBatchID, int iStandID)
        {
            string szParam = "?Method={0}&MID={1}&TID={2}&BatchID={3}&StandID={4}";
            string szFormat = string.Format(szParam, "ReversalVoidPOS", UrlArg(szMID), UrlArg(szTID), iBatchID, iStandID);
            try
            {
                using (WebClient wc = new WebClient())
                {
                    wc.Encoding = Encoding.UTF8;
                    return wc.DownloadString(szWsUrl_BlueService + szFormat);
                }
            }
            catch (Exception ex)
            {
                return "-99|" + ex;
            }
        }

        /// <summary>
        /// Needs only MID and TID. What the reply contains is decided by the service; this method
        /// returns the text unchanged.
        /// </summary>
        public static string WebService_GetLastBatchIDPOS(string szMID, string szTID)
        {
            string szParam = "?Method={0}&MID={1}&TID={2}";
            string szFormat = string.Format(szParam, "GetLastBatchIDPOS", UrlArg(szMID), UrlArg(szTID));
            try
            {
                using (WebClient wc = new WebClient())
                {
                    wc.Encoding = Encoding.UTF8;
                    return wc.DownloadString(szWsUrl_BlueService + szFormat);
                }
            }
            catch (Exception ex)
            {
                return "-99|" + ex;
            }
        }

        /// <summary>
        /// Sends the batch, transaction and computer identifiers as raw ints, with MID and TID
        /// escaped.
        /// </summary>
        public static string WebService_SaveOfflineData(string szMID, string szTID, int iBatchID, int iTransactionID, int iComputerID)
        {
            string szParam = "?Method={0}&MID={1}&TID={2}&BatchID={3}&TransactionID={4}&ComputerID={5}";
            string szFormat = string.Format(szParam, "SaveOfflineData", UrlArg(szMID), UrlArg(szTID),iBatchID,iTransactionID,iComputerID);
            try
            {
                using (WebClient wc = new WebClient())
                {
                    wc.Encoding = Encoding.UTF8;
                    return wc.DownloadString(szWsUrl_BlueService + szFormat);
                }
            }
            catch (Exception ex)
            {
                return "-99|" + ex;
            }
        }

        // <summary>
        // Validate Discount
        // </summary>
        public static string WebService_ValidateDiscount(string szMID, string szTID, int iBatchID, int iStandID, int iCouponQty
            , string szCouponCode, string szCardNo, string szPhoneNo, string szTenderCode)
        {
            // This is the widest query here: ten placeholders, numbered 0 to 9, matched by
            // position to the ten arguments below. Adding a parameter means updating this format
            // and that argument list together, or string.Format throws, and that exception is
            // raised before the try block.
            string szParam = "?Method={0}&MID={1}&TID={2}&BatchID={3}&StandID={4}&CouponQty={5}&CouponCode={6}&CardNo={7}&PhoneNo={8}&TenderCode={9}";
            string szFormat = string.Format(szParam, "ValidateDiscount", UrlArg(szMID), UrlArg(szTID), iBatchID, iStandID, iCouponQty
                , UrlArg(szCouponCode), UrlArg(szCardNo), UrlArg(szPhoneNo), UrlArg(szTenderCode));
            try
            {
                using (WebClient wc = new WebClient())
                {
                    wc.Encoding = Encoding.UTF8;
                    return wc.DownloadString(szWsUrl_BlueService + szFormat);
                }
            }
            catch (Exception ex)
            {
                return "-99|" + ex;
            }
        }

        /// <summary>
        /// Sends only MID and TID with the TestHost operation. Since failures come back as a -99|
        /// string rather than an exception, callers can check that prefix to see whether the
        /// request failed.
        /// </summary>
        public static string WebService_TestHost(string szMID, string szTID)
        {
            string szParam = "?Method={0}&MID={1}&TID={2}";
            string szFormat = string.Format(szParam, "TestHost", UrlArg(szMID), UrlArg(szTID));
            try
            {
                using (WebClient wc = new WebClient())
                {
                    wc.Encoding = Encoding.UTF8;
                    return wc.DownloadString(szWsUrl_BlueService + szFormat);
                }
            }
            catch (Exception ex)
            {
                return "-99|" + ex;
            }
        }

    }
}

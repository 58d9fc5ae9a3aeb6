// Stand-in for the loyalty endpoint that CaldaLiaService calls (Loyalty_BlueCardService.aspx), a server
// that can't be had here. It answers the same GET queries from state kept in memory, with its card
// stock read from cards.txt beside it. Replies are fields split by '|': "0|..." when done, "1|reason"
// when refused.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;
using System.Web;

namespace LoyaltyBlueService
{
    public sealed class StandIn : IDisposable
    {
        const string Prefix = "http://127.0.0.1:80/WebLoyaltyBlueService/public/";

        class Card { public string Point, CitizenID, PhoneNo; public bool Activated; }
        // State is "P" pending, "C" committed or "V" void.
        class Trans { public int TransID, BatchID, RedeemLoyalty; public string MID, TID, State; }

        readonly HttpListener listener = new HttpListener();
        readonly Dictionary<string, Card> cards = new Dictionary<string, Card>();
        readonly Dictionary<string, string> lastBatch = new Dictionary<string, string>();
        // Kept in the order of each transaction's last change, so the newest pending or void is last.
        readonly List<Trans> trans = new List<Trans>();
        int iLastTransID;

        public static void Main()
        {
            using (Start())
            {
                Console.WriteLine("Loyalty endpoint stand-in listening on " + Prefix);
                Thread.Sleep(Timeout.Infinite);
            }
        }

        /// <summary>Starts a stand-in with fresh state; disposing it stops the listener.</summary>
        public static StandIn Start()
        {
            StandIn s = new StandIn();
            foreach (string szLine in File.ReadAllLines(Path.Combine(AppContext.BaseDirectory, "cards.txt")))
            {
                string[] f = szLine.Split('|');
                if (f.Length == 2)
                    s.cards[f[0]] = new Card { Point = f[1] };
            }
            s.listener.Prefixes.Add(Prefix);
            s.listener.Start();
            new Thread(s.Serve) { IsBackground = true }.Start();
            return s;
        }

        public void Dispose()
        {
            listener.Close();
        }

        void Serve()
        {
            while (true)
            {
                HttpListenerContext ctx;
                try { ctx = listener.GetContext(); }
                catch (Exception) { return; }
                string szRaw = ctx.Request.RawUrl;
                int i = szRaw.IndexOf('?');
                NameValueCollection q = HttpUtility.ParseQueryString(i < 0 ? "" : szRaw.Substring(i + 1), Encoding.UTF8);
                string szReply = Answer(q);
                byte[] body = Encoding.UTF8.GetBytes(szReply);
                ctx.Response.ContentType = "text/plain; charset=utf-8";
                ctx.Response.ContentLength64 = body.Length;
                ctx.Response.OutputStream.Write(body, 0, body.Length);
                ctx.Response.Close();
            }
        }

        string Answer(NameValueCollection q)
        {
            string szMID = q["MID"], szTID = q["TID"], szCardNo = q["CardNo"];
            int iBatchID = Int(q["BatchID"]);
            Card card = cards.GetValueOrDefault(szCardNo ?? "");
            Trans t;
            switch (q["Method"])
            {
                case "TestHost":
                    return "0|" + szMID + "|" + szTID;
                case "GetCardPoint":
                    return card == null ? "1|card not found" : "0|" + card.Point;
                case "GetCardPointAndStatus":
                    return card == null ? "1|card not found" : "0|" + card.Point + "|" + YN(card.Activated);
                case "CardIsActivated":
                    return card == null ? "1|card not found" : "0|" + YN(card.Activated);
                case "CheckDupCitizenID":
                    return "0|" + YN(CitizenIDHeld(q["CitizenID"]));
                case "CardActivate":
                    if (card == null) return "1|card not found";
                    if (card.Activated) return "1|card already activated";
                    if (CitizenIDHeld(q["CitizenID"])) return "1|citizen ID already holds a card";
                    card.Activated = true;
                    card.CitizenID = q["CitizenID"];
                    card.PhoneNo = q["PhoneNo"];
                    return "0|" + szCardNo;
                case "GetCardNoByPhone":
                    string szByPhone = CardNoByPhone(q["PhoneNo"]);
                    return szByPhone == null ? "1|no card for this phone" : "0|" + szByPhone;
                case "InsertBatchPOS":
                    lastBatch[szMID + "|" + szTID] = q["BatchID"];
                    return "0|" + q["BatchID"];
                case "GetLastBatchIDPOS":
                    return "0|" + (lastBatch.TryGetValue(szMID + "|" + szTID, out string szLast) ? szLast : "0");
                case "InsertTransPOS":
                case "SaveOfflineData":
                    t = new Trans { TransID = ++iLastTransID, MID = szMID, TID = szTID, BatchID = iBatchID,
                        RedeemLoyalty = Int(q["RedeemLoyalty"]), State = q["Method"] == "InsertTransPOS" ? "P" : "C" };
                    trans.Add(t);
                    return "0|" + t.TransID;
                case "CommitTransPOS":
                    t = trans.FirstOrDefault(x => x.TransID.ToString() == q["TransID"] && x.State == "P");
                    if (t == null) return "1|no pending transaction";
                    t.State = "C";
                    return "0|" + t.TransID;
                case "VoidTransPOS":
                    t = trans.FirstOrDefault(x => x.TransID.ToString() == q["TransID"] && x.State == "C");
                    if (t == null) return "1|no committed transaction";
                    t.State = "V";
                    trans.Remove(t);
                    trans.Add(t);
                    return "0|" + t.TransID;
                case "ReversalPOS":
                case "ReversalVoidPOS":
                    string szState = q["Method"] == "ReversalPOS" ? "P" : "V";
                    t = trans.LastOrDefault(x => x.MID == szMID && x.TID == szTID && x.BatchID == iBatchID && x.State == szState);
                    if (t == null) return "1|nothing to reverse";
                    if (szState == "P") trans.Remove(t);
                    else t.State = "C";
                    return "0|" + t.TransID;
                case "VerifyBatchPOS":
                case "VerifyDayEndPOS":
                    int iSum = trans.Where(x => x.MID == szMID && x.TID == szTID && x.BatchID == iBatchID && x.State == "C").Sum(x => x.RedeemLoyalty);
                    return (q["SummaryPoint"] == iSum.ToString() ? "0|" : "1|") + iSum;
                case "ValidateDiscount":
                    Card owner = string.IsNullOrEmpty(szCardNo) ? cards.GetValueOrDefault(CardNoByPhone(q["PhoneNo"]) ?? "") : card;
                    if (Int(q["CouponQty"]) <= 0 || owner == null || !owner.Activated) return "1|discount not valid";
                    return "0|" + q["CouponCode"] + "|" + q["CouponQty"];
                default:
                    return "1|unknown method";
            }
        }

        bool CitizenIDHeld(string szCitizenID)
        {
            return cards.Values.Any(c => c.Activated && c.CitizenID == szCitizenID);
        }

        string CardNoByPhone(string szPhoneNo)
        {
            return cards.Where(c => c.Value.Activated && c.Value.PhoneNo == szPhoneNo).Select(c => c.Key).FirstOrDefault();
        }

        static int Int(string sz)
        {
            int.TryParse(sz, out int i);
            return i;
        }

        static string YN(bool b)
        {
            return b ? "Y" : "N";
        }
    }
}

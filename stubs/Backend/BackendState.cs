// Stand-in for the app's REST backend (BaseWebService.AppBaseUrl): the in-memory state behind it, with its reference
// data (countries, address proofs, BTC rates, fees, limits) and the methods tests call in-process.
// Billing and sign-in are stand-ins: a card payment (EPG) stays unpaid until a test calls MarkPaid (there is no HTTP
// way to pay); a bank transfer (BTFR) stays open until MarkPaid; Facebook/Google/Apple tokens are "<provider>:<email>".
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Text.RegularExpressions;

namespace SolveRio.Backend
{
    public sealed class User
    {
        public long Id;
        public string Email, Salt, Hash, Provider = "app", Passcode, VerifyCode, ResetCode, WebKyc;
        public bool Verified, HasTnc, DemoMode = true, KycCompleted, HasPassport;
        public int FailedPasscodes;
        public string FirstName, LastName, Dob, Address, Postcode, City, Currency = "EUR", Kyc = "no", KycComment, KycCountry, KycNationality, AddressProof, ProfilePic;
        public long CountryId, NationalityId, AddressCountryId;
        public double? TweetAmount;
        public decimal Btc, Svd;
        public readonly List<Tweet> Tweets = new();
        public readonly Dictionary<string, Doc> Docs = new();
        public readonly HashSet<string> Events = new();
        public readonly List<Txn> Txns = new();
    }

    public sealed class Session { public string Access, Refresh; public User User; public DateTime AccessExp, RefreshExp; public bool Reset; }

    public sealed class Tweet { public int Id; public DateTimeOffset Time; public string No, Type; }

    public sealed class Doc { public string Id, Type, DocType, ContentType, FileName; public byte[] Bytes; }

    /// <summary>A pay-in or payout. Amounts are in <see cref="Currency"/> units; Btc is what it moves.</summary>
    public sealed class Txn
    {
        public string Code, Type, Method, Status, Currency, Payee;
        public decimal Amount, Fee, Btc, Rate;
        public int Tweets;
        public DateTimeOffset Created = DateTimeOffset.UtcNow;
        public DateTime UnlockAt;
        public User User;
    }

    public sealed record Country(long Id, string Name, string A2, string A3, string Nationality);

    public sealed class BackendState
    {
        public static readonly Country[] Countries =
        {
            new(276, "Germany", "DE", "DEU", "German"), new(40, "Austria", "AT", "AUT", "Austrian"),
            new(756, "Switzerland", "CH", "CHE", "Swiss"), new(250, "France", "FR", "FRA", "French"),
            new(380, "Italy", "IT", "ITA", "Italian"), new(724, "Spain", "ES", "ESP", "Spanish"),
            new(528, "Netherlands", "NL", "NLD", "Dutch"), new(56, "Belgium", "BE", "BEL", "Belgian"),
            new(826, "United Kingdom", "GB", "GBR", "British"), new(372, "Ireland", "IE", "IRL", "Irish"),
            new(840, "United States", "US", "USA", "American"),
        };
        public static readonly (string Key, string Value)[] AddressProofs =
            { ("utility_bill", "Utility bill"), ("bank_statement", "Bank statement"), ("tax_document", "Tax document"), ("registration_certificate", "Registration certificate") };
        public static readonly Dictionary<string, decimal> BtcRate = new() { ["EUR"] = 30000m, ["USD"] = 32500m, ["GBP"] = 26000m };
        public static readonly Dictionary<string, string> Symbol = new() { ["EUR"] = "€", ["USD"] = "$", ["GBP"] = "£" };
        public const decimal FeePercent = 2m, SvdRate = 0.5m, MinTweet = 0.1m, MaxTweet = 50m, MinPayout = 10m, MinPayin = 1m, FundingLimit = 5000m;
        public const string Beneficiary = "SolveRio Payments";
        public static readonly string BeneficiaryIban = MakeIban("DE", "100100100532013000");
        static readonly Dictionary<string, int> IbanLength = new() { ["DE"] = 22, ["AT"] = 20, ["CH"] = 21, ["FR"] = 27, ["IT"] = 27, ["ES"] = 24, ["NL"] = 18, ["BE"] = 16, ["GB"] = 22, ["IE"] = 22 };
        static readonly Dictionary<string, (int Start, int Len)> BankCodeAt = new() { ["DE"] = (0, 8), ["AT"] = (0, 5), ["CH"] = (0, 5), ["FR"] = (0, 5), ["IT"] = (1, 5), ["ES"] = (0, 4), ["NL"] = (0, 4), ["BE"] = (0, 3), ["GB"] = (0, 4), ["IE"] = (0, 4) };

        public readonly List<User> Users = new();
        public readonly List<Session> Sessions = new();
        public readonly Dictionary<string, Doc> Files = new();
        public readonly Dictionary<string, Txn> Quotes = new();
        readonly Dictionary<string, string> _lastCodes = new();
        int _tweetId = 1000;

        /// <summary>Lifetime of an access token (refresh tokens live 30 days).</summary>
        public TimeSpan TokenTtl { get; set; } = TimeSpan.FromHours(1);

        /// <summary>How long a paid pay-in stays locked before it can be paid out.</summary>
        public TimeSpan PayoutLock { get; set; } = TimeSpan.FromHours(24);

        #region Test-facing

        /// <summary>The last code mailed to <paramref name="email"/> (verification or password reset), or null.</summary>
        public string LastCode(string email) { lock (this) return _lastCodes.GetValueOrDefault(Norm(email)); }

        /// <summary>Marks a card (EPG) or bank-transfer (BTFR) pay-in paid: credits its BTC and clears the pending tweets it paid for.</summary>
        public bool MarkPaid(string code)
        {
            lock (this)
            {
                var t = Users.SelectMany(u => u.Txns).FirstOrDefault(x => x.Code == code && x.Type == "payin" && x.Status != "completed");
                if (t == null) return false;
                t.Status = "completed";
                t.UnlockAt = DateTime.UtcNow + PayoutLock;
                t.User.Btc += t.Btc;
                t.User.Tweets.RemoveRange(0, Math.Min(t.Tweets, t.User.Tweets.Count));
                return true;
            }
        }

        /// <summary>Expires the user's access tokens (and refresh tokens when asked), so the next call answers 401.</summary>
        public void ExpireTokens(string email, bool refreshToo = false)
        {
            lock (this)
                foreach (var s in Sessions.Where(s => s.User.Email == Norm(email)))
                {
                    s.AccessExp = DateTime.UtcNow.AddSeconds(-1);
                    if (refreshToo) s.RefreshExp = s.AccessExp;
                }
        }

        /// <summary>The review outcome a KYC officer would set: "completed", "declined", "retry", "pending", "no".</summary>
        public void SetKycStatus(string email, string status, string comment = null)
        {
            lock (this)
            {
                var u = Find(email);
                if (u != null) { u.Kyc = status; u.KycComment = comment; }
            }
        }

        #endregion

        public User Find(string email) => Users.FirstOrDefault(u => u.Email == Norm(email));

        public static string Norm(string email) => email?.Trim().ToLowerInvariant();

        public User Create(string email, string password, string provider)
        {
            var u = new User { Id = Users.Count + 1, Email = Norm(email), Provider = provider, Salt = Rand(16) };
            if (password != null) u.Hash = Hash(u.Salt, password);
            // A few tweets the user "posted" before, so the pending list is not empty.
            foreach (var (type, ago) in new[] { ("tweet", 26), ("retweet", 5), ("tweet", 1) })
                u.Tweets.Add(new Tweet { Id = ++_tweetId, Time = DateTimeOffset.UtcNow.AddHours(-ago), No = (1_700_000_000_000L + _tweetId * 7919L).ToString(), Type = type });
            Users.Add(u);
            return u;
        }

        public void Mail(User u, string code)
        {
            _lastCodes[u.Email] = code;
            Console.WriteLine($"[mail] to={u.Email} code={code}");
        }

        public Session Issue(User u, bool reset = false)
        {
            var s = new Session { User = u, Access = Rand(24), Refresh = Rand(24), AccessExp = DateTime.UtcNow + TokenTtl, RefreshExp = DateTime.UtcNow.AddDays(30), Reset = reset };
            Sessions.Add(s);
            return s;
        }

        /// <summary>The live session of an access token, or null.</summary>
        public Session ByAccess(string token, bool reset = false) =>
            token == null ? null : Sessions.FirstOrDefault(s => s.Access == token && s.Reset == reset && s.AccessExp > DateTime.UtcNow);

        public List<Txn> Locked(User u) => u.Txns.Where(t => t.Type == "payin" && t.Status == "completed" && t.UnlockAt > DateTime.UtcNow).ToList();

        /// <summary>BTC the user may pay out now: the balance less what is still locked.</summary>
        public decimal Available(User u) => Math.Max(0, u.Btc - Locked(u).Sum(t => t.Btc));

        public static string Hash(string salt, string password) => Convert.ToHexString(SHA256.HashData(Encoding.UTF8.GetBytes(salt + password)));

        public static string Rand(int bytes) => Convert.ToHexString(RandomNumberGenerator.GetBytes(bytes)).ToLowerInvariant();

        public static string Code6() => RandomNumberGenerator.GetInt32(100000, 1000000).ToString();

        public static bool EmailOk(string s) => s != null && Regex.IsMatch(s, @"^[^@\s]+@[^@\s]+\.[^@\s]+$");

        public static string M(decimal d) => d.ToString("0.00", CultureInfo.InvariantCulture);

        public static string B(decimal d) => d.ToString("0.00000000", CultureInfo.InvariantCulture);

        public static Country CountryOf(string code) =>
            Countries.FirstOrDefault(c => string.Equals(c.A2, code, StringComparison.OrdinalIgnoreCase) || string.Equals(c.A3, code, StringComparison.OrdinalIgnoreCase) || c.Id.ToString() == code);

        /// <summary>Null when the IBAN is well formed (length for its country, mod-97 check digits), else the reason.</summary>
        public static string IbanError(string iban)
        {
            if (iban.Length < 15 || iban.Length > 34 || !Regex.IsMatch(iban, "^[A-Z]{2}[0-9]{2}[A-Z0-9]+$")) return "The IBAN format is not valid";
            if (IbanLength.TryGetValue(iban[..2], out var n) && n != iban.Length) return $"An IBAN from {iban[..2]} has {n} characters";
            return Mod97(iban[4..] + iban[..4]) == 1 ? null : "The IBAN check digits are not valid";
        }

        public static string MakeIban(string cc, string bban) => cc + (98 - Mod97(bban + cc + "00")).ToString("00") + bban;

        static int Mod97(string s)
        {
            int r = 0;
            foreach (var ch in s)
                r = char.IsDigit(ch) ? (r * 10 + ch - '0') % 97 : (r * 100 + ch - 'A' + 10) % 97;
            return r;
        }

        /// <summary>Bank name and SWIFT code derived from the IBAN's bank code.</summary>
        public static (string Name, string Swift) Bank(string iban)
        {
            var cc = iban[..2];
            var (start, len) = BankCodeAt.GetValueOrDefault(cc, (0, 4));
            var code = iban.Substring(4 + start, Math.Min(len, iban.Length - 4 - start));
            var bank4 = new string((code + "XXXX").Take(4).Select(ch => char.IsDigit(ch) ? (char)('A' + ch - '0') : ch).ToArray());
            return ($"{Countries.FirstOrDefault(c => c.A2 == cc)?.Name ?? cc} Bank {code}", bank4 + cc + "XX");
        }
    }
}

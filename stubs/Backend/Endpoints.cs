// Stand-in for the app's REST backend (BaseWebService.AppBaseUrl): the endpoints of AppConstants.RestApi as the
// services call them. Every answer is HTTP 200 with a body {success, code, message, data, errors} computed from
// BackendState and the request; the app branches on the body code. Amounts in requests are cents, in answers units.
// Billing and sign-in are stand-ins: the card gateway (EPG) answers unpaid with a page on this server, and only a
// test's BackendState.MarkPaid pays it; Facebook/Google/Apple tokens are "<provider>:<email>".
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Text.Json.Serialization;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Hosting.Server;
using Microsoft.AspNetCore.Hosting.Server.Features;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using static SolveRio.Backend.BackendState;

namespace SolveRio.Backend
{
    /// <summary>
    /// Runs an in-process ASP.NET Core server on the loopback address, where Start builds it, maps
    /// the routes against a fresh BackendState, and returns once it listens, and BaseUrl then reads
    /// the bound address. Each REST route is registered through On, which fills a Call from the
    /// form, from a JSON body on non-GET requests, or from the query. On then resolves the bearer
    /// token to a session while holding a lock on the shared state, and answers 401 without a user
    /// or 444 for an unverified one where the route requires it. Otherwise it runs the handler and
    /// writes the R envelope as JSON. The handlers read and change users, sessions, quotes and
    /// stored files in that state. Separate GET routes serve uploaded files and the HTML pages
    /// opened by URL.
    /// </summary>
    public static class BackendServer
    {
        /// <summary>Starts the backend on 127.0.0.1:<paramref name="port"/> (0 picks a free port) and returns once it listens.</summary>
        public static (WebApplication App, BackendState State) Start(int port, TimeSpan? tokenTtl = null)
        {
            var builder = WebApplication.CreateSlimBuilder();
            builder.Logging.ClearProviders();
            builder.WebHost.ConfigureKestrel(o => o.Listen(IPAddress.Loopback, port));
            var app = builder.Build();
            var state = new BackendState { TokenTtl = tokenTtl ?? TimeSpan.FromHours(1) };
            Endpoints.Map(app, state);
            app.StartAsync().GetAwaiter().GetResult();
            return (app, state);
        }

        /// <summary>The base URL the server listens on, with a trailing slash (what SOLVERIO_API_URL takes).</summary>
        public static string BaseUrl(WebApplication app) =>
            app.Services.GetRequiredService<IServer>().Features.Get<IServerAddressesFeature>().Addresses.First().TrimEnd('/') + "/";
    }

    /// <summary>One request: its user (from the bearer token), JSON or form body (else the query), query and route values.</summary>
    sealed class Call
    {
        public HttpContext Http;
        public Session Session;
        public User U;
        public string Token;
        public JsonElement Body;
        public IFormCollection Form;

        public string Base => $"{Http.Request.Scheme}://{Http.Request.Host}/";

        public string Str(string k)
        {
            if (Body.ValueKind == JsonValueKind.Object && Body.TryGetProperty(k, out var v))
                return v.ValueKind switch { JsonValueKind.String => v.GetString(), JsonValueKind.Null => null, _ => v.GetRawText() };
            return Form != null && Form.ContainsKey(k) ? Form[k].ToString() : Query(k);
        }

        public decimal Num(string k) => decimal.TryParse(Str(k), NumberStyles.Float, CultureInfo.InvariantCulture, out var d) ? d : 0;

        public bool Bool(string k) => Str(k)?.ToLowerInvariant() is "true" or "1";

        public string Query(string k) => Http.Request.Query[k].FirstOrDefault();

        public string Route(string k) => Http.Request.RouteValues[k]?.ToString()?.Trim();
    }

    static class Endpoints
    {
        enum A { None, Any, User }

        static readonly JsonSerializerOptions Json = new() { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping, DefaultIgnoreCondition = JsonIgnoreCondition.WhenWritingNull };

        static readonly string[] DocTypes = { "avatar", "passport", "idfront", "idback", "selfie", "address" };

        static object R(long code, string message, object data = null, object errors = null, string beneficiaryEmail = null)
        {
            var d = new Dictionary<string, object> { ["success"] = code == 200, ["code"] = code, ["message"] = message ?? "" };
            if (data != null) d["data"] = data;
            if (errors != null) d["errors"] = errors;
            if (beneficiaryEmail != null) d["beneficiary_email"] = beneficiaryEmail;
            return d;
        }

        static object Err(long code, string field, string message) => R(code, message, errors: new Dictionary<string, string> { [field] = message });

        static object CountryJson(long id) => Countries.Where(x => x.Id == id)
            .Select(x => new { id = x.Id, num_code = x.Id, alpha_2_code = x.A2, alpha_3_code = x.A3, en_name = x.Name, nationality = x.Nationality }).FirstOrDefault();

        static string KycMessage(string s) => s switch
        {
            "pending" => "Your documents are being reviewed",
            "completed" => "Your account is verified",
            "declined" => "Your verification was declined, please contact us",
            "retry" => "Please upload your documents again",
            _ => "Please verify your account",
        };

        static object UserJson(Call c, User u) => new
        {
            id = u.Id, firstname = u.FirstName, lastname = u.LastName, fullname = u.FirstName == null && u.LastName == null ? null : $"{u.FirstName} {u.LastName}".Trim(), email = u.Email,
            email_verified = u.Verified, has_tnc = u.HasTnc, provider_type = u.Provider, dob = u.Dob,
            profile_pic = u.ProfilePic == null ? null : c.Base + "files/" + u.ProfilePic, currency_code = u.Currency,
            country = CountryJson(u.CountryId), nationality = CountryJson(u.NationalityId), kyc_admin_status = u.Kyc,
            kyc_message = KycMessage(u.Kyc), kyc_remarks = u.KycComment, address = u.Address, city = u.City, postcode = u.Postcode,
            ADDRESS_PROOFS = AddressProofs.Select(p => new { key = p.Key, value = p.Value }), svd_balance = M(u.Svd),
        };

        static object TxJson(Txn t)
        {
            bool payin = t.Type == "payin";
            return new
            {
                type = t.Type, created_at = t.Created, code = t.Code, currency_code = t.Currency, total_fees = M(t.Fee), total_amount = M(t.Amount),
                crypto_value = B(t.Btc), crypto_exchange_rate = M(t.Rate), svd_exchange_rate = M(SvdRate), payout_method = payin ? null : t.Method,
                payin_transaction = payin ? new { amount = M(t.Amount - t.Fee), transaction_fee = M(t.Fee), svd_exchange_rate = M(SvdRate), method = t.Method, code = t.Code } : null,
                payout_transaction = payin ? null : new { amount = M(t.Amount), payout_fee = M(t.Fee), transaction_fee = M(t.Fee), method = t.Method, svd_exchange_rate = M(SvdRate) },
            };
        }

        public static void Map(WebApplication app, BackendState st)
        {
            // InitiatePayment's path ends in a space (sent as %20): match it with and without.
            app.Use((ctx, next) => { ctx.Request.Path = new PathString(ctx.Request.Path.Value?.TrimEnd()); return next(ctx); });
            app.UseRouting();

            void On(string verb, string path, A auth, Func<Call, object> f)
            {
                RequestDelegate handler = async ctx =>
                {
                    var c = new Call { Http = ctx };
                    if (ctx.Request.HasFormContentType)
                        c.Form = await ctx.Request.ReadFormAsync();
                    else if (!HttpMethods.IsGet(ctx.Request.Method)) // a GET's body is not read, as servers and proxies drop it
                    {
                        var text = await new StreamReader(ctx.Request.Body).ReadToEndAsync();
                        try { if (text.Length > 0) c.Body = JsonDocument.Parse(text).RootElement; } catch (JsonException) { }
                    }
                    object res;
                    lock (st)
                    {
                        var h = ctx.Request.Headers.Authorization.ToString().Trim();
                        c.Token = h.StartsWith("Bearer", StringComparison.OrdinalIgnoreCase) ? h[6..].Trim() : h;
                        c.Session = st.ByAccess(c.Token == "" ? null : c.Token);
                        c.U = c.Session?.User;
                        res = auth != A.None && c.U == null ? R(401, "Your session has expired")
                            : auth == A.User && !c.U.Verified ? R(444, "Please verify your e-mail address")
                            : f(c);
                    }
                    ctx.Response.ContentType = "application/json; charset=utf-8";
                    await ctx.Response.WriteAsync(JsonSerializer.Serialize(res, Json));
                };
                app.MapMethods(path, new[] { verb }, handler);
            }

            object Pair(Call c, Session s) => new
            {
                token_type = "Bearer", expires_in = (long)st.TokenTtl.TotalSeconds, access_token = s.Access, refresh_token = s.Refresh, user_data = UserJson(c, s.User),
            };

            object SignIn(Call c, User u, bool social)
            {
                var d = Pair(c, st.Issue(u));
                if (!u.Verified) return R(444, "Please verify your e-mail address", d);
                if (!u.HasTnc) return R(social ? 200 : 446, "Please accept the terms and conditions", d);
                return u.Passcode == null ? R(447, "Please set your passcode", d) : R(200, "Login successful", d);
            }

            object Social(Call c, string provider, string token)
            {
                var email = token?.StartsWith(provider + ":") == true ? Norm(token[(provider.Length + 1)..]) : null;
                if (!EmailOk(email)) return Err(400, "email", $"The {provider} sign-in was not accepted");
                var u = st.Find(email) ?? st.Create(email, null, provider);
                u.Verified = true;
                u.HasTnc |= c.Bool("has_tnc");
                return SignIn(c, u, true);
            }

            object Dashboard(Call c, User u)
            {
                var rate = BtcRate[u.Currency];
                var locked = st.Locked(u);
                var ta = (decimal)(u.TweetAmount ?? 0);
                var data = new
                {
                    user_id = u.Id, currency_symbol = Symbol[u.Currency], tweet_amount = u.TweetAmount, crypto_balance = B(u.Btc),
                    crypto_exchange_value = M(Math.Round(u.Btc * rate, 2)), total_pending_tweets = u.Tweets.Count.ToString(), total_pending_amount = M(u.Tweets.Count * ta),
                    min_tweet_amount = M(MinTweet), max_tweet_amount = M(MaxTweet), funding_limit = M(FundingLimit), min_payout_amount = M(MinPayout),
                    SUPPORT_EMAIL = "support@solverio.example", min_payin_amount = M(MinPayin), custom_feed_url = c.Base + "feed",
                    svd_exchange_rate = M(SvdRate), bancor_url = "https://app.bancor.network/", cmc_ref_url = "https://coinmarketcap.com/currencies/bitcoin/",
                    enabling_payout_btn = locked.Count == 0, oldest_payout_timer = locked.Count == 0 ? DateTime.UtcNow : locked.Min(t => t.UnlockAt),
                    to_list_locked_tran = locked.Count > 0, allow_wallet_transfer = u.Btc > 0, svdBalance = M(u.Svd),
                    svdBalanceInEuro = M(u.Svd * SvdRate), allowedEuroToBTCUsingSvd = M(u.Svd * SvdRate),
                };
                return u.TweetAmount == null ? R(445, "Please set your rule", data) : R(200, "", data);
            }

            object Transactions(Call c, string type)
            {
                int page = Math.Max(1, int.TryParse(c.Query("page"), out var p) ? p : 1), limit = Math.Clamp(int.TryParse(c.Query("limit"), out var l) ? l : 10, 1, 100);
                var method = c.Query("method");
                // With a method: that method's open pay-ins (a bank transfer awaiting its money); without: the booked ones.
                var list = c.U.Txns.Where(t => (type == null || t.Type == type) && (method == null ? t.Status == "completed" : t.Method == method && t.Status == "pending"))
                    .OrderByDescending(t => t.Created).Skip((page - 1) * limit).Take(limit).Select(TxJson).ToList();
                var res = (Dictionary<string, object>)R(200, "", list);
                res["currency_symbol"] = Symbol;
                res["btfrData"] = new { beneficiary = Beneficiary, iban = BeneficiaryIban, bic = Bank(BeneficiaryIban).Swift };
                return res;
            }

            object PayIn(Call c, string method)
            {
                var u = c.U;
                if (method != "EPG" && method != "BTFR") return Err(400, "method", "Unknown payment method");
                var currency = BtcRate.ContainsKey(c.Str("currency_code") ?? "") ? c.Str("currency_code") : u.Currency;
                var gross = Math.Round(c.Num("total_amount_due") / 100m, 2);
                if (gross < MinPayin || gross > FundingLimit) return Err(400, "total_amount_due", $"The amount must be between {M(MinPayin)} and {M(FundingLimit)} {Symbol[currency]}");
                var net = Math.Round(gross * 100 / (100 + FeePercent), 2);
                var t = new Txn
                {
                    Code = "SR" + Code6() + Code6()[..4], Type = "payin", Method = method, Status = method == "EPG" ? "unpaid" : "pending", Currency = currency, User = u,
                    Amount = gross, Fee = gross - net, Rate = BtcRate[currency], Btc = Math.Round(net / BtcRate[currency], 8), Tweets = c.Bool("instant_payin") ? 0 : (int)c.Num("total_pending_tweets"),
                };
                u.Txns.Add(t);
                object data = method == "EPG"
                    ? new { Token = Rand(16), code = t.Code, RedirectUrl = c.Base + "pay/" + t.Code, amount = gross, currency_code = currency }
                    : new { code = t.Code, amount = gross, currency_code = currency, beneficiary = Beneficiary, iban = BeneficiaryIban, bic = Bank(BeneficiaryIban).Swift, reference_number = t.Code };
                return R(200, method == "EPG" ? "Payment created, it is unpaid" : "Please transfer the amount with the reference number", data);
            }

            // ---- sign-up, sign-in, tokens ----
            On("POST", "auth/register", A.None, c =>
            {
                var email = Norm(c.Str("email"));
                var pw = c.Str("password");
                if (!EmailOk(email)) return Err(400, "email", "Please enter a valid e-mail address");
                if (pw == null || pw.Length < 6) return Err(400, "password", "The password must have at least 6 characters");
                if (pw != c.Str("confirm_password")) return Err(400, "password", "Password and confirmed password differ");
                if (st.Find(email) != null) return Err(409, "email", "This e-mail address is already registered");
                var u = st.Create(email, pw, "app");
                u.HasTnc = true;
                st.Mail(u, u.VerifyCode = Code6());
                return R(200, "We sent a code to your e-mail address", Pair(c, st.Issue(u)));
            });
            On("POST", "auth/login", A.None, c =>
            {
                var u = st.Find(c.Str("email"));
                if (u == null) return Err(400, "email", "No account with this e-mail address");
                if (u.Hash == null || u.Hash != Hash(u.Salt, c.Str("password") ?? "")) return Err(400, "password", "The password is not correct");
                return SignIn(c, u, false);
            });
            On("POST", "auth/facebook/token", A.None, c => Social(c, "facebook", c.Str("access_token")));
            On("POST", "auth/google/token", A.None, c => Social(c, "google", c.Str("id_token") ?? c.Str("auth_code")));
            On("POST", "auth/apple/token", A.None, c => Social(c, "apple", c.Str("auth_code") ?? c.Str("id_token")));
            On("GET", "auth/verify", A.None, c =>
            {
                var code = c.Num("code").ToString("0");
                var u = c.U ?? st.Users.FirstOrDefault(x => x.VerifyCode == code);
                if (u == null || (!u.Verified && u.VerifyCode != code)) return R(400, "The code is not correct");
                u.Verified = true;
                u.VerifyCode = null;
                return R(200, "Your e-mail address is verified", Pair(c, st.Issue(u)));
            });
            On("POST", "auth/resend", A.None, c =>
            {
                var u = st.Find(c.Str("email")) ?? c.U;
                if (u == null) return Err(400, "email", "No account with this e-mail address");
                if (u.Verified) return R(400, "This e-mail address is already verified");
                st.Mail(u, u.VerifyCode = Code6());
                return R(200, "We sent a new code to your e-mail address");
            });
            On("POST", "auth/forgot", A.None, c =>
            {
                var u = st.Find(c.Str("email"));
                if (u == null) return Err(409, "email", "No account with this e-mail address");
                st.Mail(u, u.ResetCode = Code6());
                var s = st.Issue(u, reset: true);
                return R(200, "We sent a code to your e-mail address", new { access_token = s.Access, refresh_token = s.Refresh });
            });
            On("POST", "auth/reset", A.None, c =>
            {
                var code = c.Str("code")?.Trim();
                var pw = c.Str("password");
                var u = st.ByAccess(c.Token, reset: true)?.User ?? c.U ?? st.Users.FirstOrDefault(x => x.ResetCode != null && x.ResetCode == code);
                if (u == null || u.ResetCode == null || u.ResetCode != code) return R(400, "The code is not correct");
                if (pw == null || pw.Length < 6) return Err(400, "password", "The password must have at least 6 characters");
                if (pw != c.Str("confirm_password")) return Err(400, "password", "Password and confirmed password differ");
                u.Hash = Hash(u.Salt, pw);
                u.ResetCode = null;
                st.Sessions.RemoveAll(s => s.User == u);
                return R(200, "Your password is changed, please log in");
            });
            On("POST", "auth/token/renew", A.None, c =>
            {
                var s = st.Sessions.FirstOrDefault(x => x.Refresh == c.Str("token") && !x.Reset && x.RefreshExp > DateTime.UtcNow);
                if (s == null) return R(400, "The refresh token is not valid");
                // The refresh token stays good until its expiry, a log-out or a password reset: the app renews in parallel.
                var n = st.Issue(s.User);
                (n.Refresh, n.RefreshExp) = (s.Refresh, s.RefreshExp);
                return R(200, "Token renewed", Pair(c, n));
            });
            On("POST", "auth/jwt/verify", A.Any, c =>
                !c.U.Verified ? R(444, "Please verify your e-mail address") : c.U.Passcode == null ? R(447, "Please set your passcode") : R(200, "Token valid"));
            On("POST", "auth/logout", A.Any, c => { st.Sessions.RemoveAll(s => s.Refresh == c.Session.Refresh); return R(200, "Logged out"); });
            On("PUT", "preference/change-password", A.User, c =>
            {
                var u = c.U;
                if (u.Hash == null || u.Hash != Hash(u.Salt, c.Str("oldPassword") ?? "")) return Err(400, "password", "The old password is not correct");
                var pw = c.Str("newPassword");
                if (pw == null || pw.Length < 6) return Err(400, "password", "The password must have at least 6 characters");
                u.Hash = Hash(u.Salt, pw);
                return R(200, "Your password is changed");
            });
            On("POST", "preference/tnc", A.User, c => { c.U.HasTnc = true; return R(200, "Terms and conditions accepted"); });

            // ---- passcode ----
            On("POST", "preference/passcode", A.User, c =>
            {
                var p = c.Str("passcode");
                if (p == null || p.Length != 4 || !p.All(char.IsDigit)) return Err(400, "passcode", "The passcode must have 4 digits");
                c.U.Passcode = p;
                c.U.FailedPasscodes = 0;
                return R(200, "Passcode set");
            });
            On("POST", "auth/passcode", A.User, c =>
            {
                var u = c.U;
                if (u.Passcode == null) return R(447, "Please set your passcode");
                if (u.Passcode == c.Str("passcode")) { u.FailedPasscodes = 0; return R(200, "Passcode correct"); }
                return R(400, $"The passcode is not correct ({++u.FailedPasscodes} failed attempts)");
            });
            On("POST", "auth/reset-passcode", A.User, c =>
            {
                c.U.Passcode = null;
                c.U.FailedPasscodes = 0;
                st.Sessions.RemoveAll(s => s.User == c.U);
                return R(200, "Your passcode is reset, please log in and set a new one");
            });

            // ---- dashboard, rule, profile ----
            On("GET", "tweet/dashboard", A.User, c => Dashboard(c, c.U));
            On("POST", "preference/tweet-amount", A.User, c =>
            {
                var a = c.Num("amount");
                if (a < MinTweet || a > MaxTweet) return Err(400, "amount", $"The amount must be between {M(MinTweet)} and {M(MaxTweet)} {Symbol[c.U.Currency]}");
                c.U.TweetAmount = (double)a;
                return R(200, "Rule set", ((Dictionary<string, object>)Dashboard(c, c.U))["data"]);
            });
            On("GET", "preference/profile", A.User, c => R(200, "", UserJson(c, c.U)));
            On("PUT", "preference/currency-update", A.User, c =>
            {
                var u = c.U;
                var to = c.Str("new_currency_code");
                if (to == null || !BtcRate.ContainsKey(to)) return Err(400, "new_currency_code", "This currency is not supported");
                if (to == u.Currency) return R(450, $"Your currency is already {u.Currency}");
                if (c.Str("old_currency_code") != u.Currency) return R(450, $"Your currency was changed to {u.Currency} meanwhile, please check it");
                u.Currency = to;
                return R(200, "Currency changed", new { currency_code = to, tweet_amount = u.TweetAmount?.ToString(CultureInfo.InvariantCulture) });
            });
            On("PUT", "preference/demo-mode", A.User, c => { c.U.DemoMode = c.Bool("demo_mode"); return R(200, c.U.DemoMode ? "Demo mode on" : "Demo mode off"); });
            On("GET", "preference/country-list", A.Any, c => R(200, "", Countries.Select(x => CountryJson(x.Id)).ToList()));
            On("PUT", "preference/update-profile", A.User, c =>
            {
                string first = c.Str("firstname")?.Trim(), last = c.Str("lastname")?.Trim(), dob = c.Str("dob")?.Trim();
                long country = (long)c.Num("country_id"), nationality = (long)c.Num("nationality_id");
                if (string.IsNullOrEmpty(first) || string.IsNullOrEmpty(last)) return R(400, "Please enter your first and last name");
                if (string.IsNullOrEmpty(dob)) return R(400, "Please enter your date of birth");
                if (CountryJson(country) == null || CountryJson(nationality) == null) return R(400, "Please select a country and a nationality");
                (c.U.FirstName, c.U.LastName, c.U.Dob, c.U.CountryId, c.U.NationalityId) = (first, last, dob, country, nationality);
                return R(200, "Profile updated");
            });
            On("PUT", "preference/update-address", A.User, c =>
            {
                string address = c.Str("address")?.Trim(), postcode = c.Str("postcode")?.Trim(), city = c.Str("city")?.Trim();
                long country = (long)c.Num("country_id");
                if (string.IsNullOrEmpty(address) || string.IsNullOrEmpty(postcode) || string.IsNullOrEmpty(city)) return R(400, "Please enter your address, postcode and city");
                if (CountryJson(country) == null) return R(400, "Please select a country");
                (c.U.Address, c.U.Postcode, c.U.City, c.U.CountryId) = (address, postcode, city, country);
                return R(200, "Address updated");
            });

            // ---- documents and KYC ----
            On("PUT", "preference/upload/{type}", A.User, c =>
            {
                var type = c.Route("type");
                var file = c.Form?.Files.GetFile(type) ?? c.Form?.Files.FirstOrDefault();
                var docType = c.Str("doc_type") ?? type;
                if (!DocTypes.Contains(type)) return Err(400, "doc_type", "Unknown document type");
                if (file == null || file.Length == 0) return Err(400, type, "Please attach a file");
                if (type == "address" && !AddressProofs.Any(p => p.Key == docType)) return Err(400, "doc_type", "Please choose the kind of address proof");
                var bytes = new byte[file.Length];
                using (var s = file.OpenReadStream()) s.ReadExactly(bytes);
                var ext = Path.GetExtension(file.FileName ?? "").ToLowerInvariant();
                var ctype = !string.IsNullOrEmpty(file.ContentType) ? file.ContentType
                    : ext switch { ".png" => "image/png", ".jpg" or ".jpeg" => "image/jpeg", ".pdf" => "application/pdf", _ => "application/octet-stream" };
                var doc = new Doc { Id = Rand(16), Type = type, DocType = docType, ContentType = ctype, FileName = file.FileName, Bytes = bytes };
                if (c.U.Docs.TryGetValue(type, out var old)) st.Files.Remove(old.Id);
                c.U.Docs[type] = st.Files[doc.Id] = doc;
                if (type == "avatar") c.U.ProfilePic = doc.Id;
                return R(200, "Document uploaded");
            });
            On("GET", "preference/fetch-file/{type}", A.User, c => c.U.Docs.TryGetValue(c.Route("type") ?? "", out var d)
                ? R(200, "", new { url = c.Base + "files/" + d.Id, content_type = d.ContentType, doc_type = d.DocType })
                : R(400, "No document of this type"));
            On("POST", "kyc", A.User, c =>
            {
                var u = c.U;
                bool passport = c.Bool("has_passport");
                var missing = (passport ? new[] { "passport" } : new[] { "idfront", "idback" }).Append("address").Append("selfie").Where(t => !u.Docs.ContainsKey(t)).ToList();
                if (missing.Count > 0) return R(400, "Please upload: " + string.Join(", ", missing));
                foreach (var k in new[] { "country_code", "nationality_code" })
                    if (c.Str(k) != null && CountryOf(c.Str(k)) == null) return Err(400, k, "Unknown country");
                (u.HasPassport, u.KycCountry, u.KycNationality, u.AddressProof) = (passport, c.Str("country_code"), c.Str("nationality_code"), c.Str("address_proof") ?? u.Docs["address"].DocType);
                (u.Kyc, u.KycCompleted, u.KycComment) = ("pending", true, KycMessage("pending"));
                return R(200, "Your documents were submitted");
            });
            On("POST", "kyc/sdk_access_token", A.User, c => R(200, "", c.Base + "kyc-web/" + (c.U.WebKyc ??= Rand(12))));
            On("GET", "kyc/kyc_status", A.User, c => R(200, "", new
            {
                kyc_status = c.U.Kyc, kyc_comment = c.U.KycComment ?? KycMessage(c.U.Kyc), kyc_review = c.U.Kyc == "pending" ? "in_review" : null,
                admin_status = c.U.Kyc, demo_mode = c.U.DemoMode, kyc_completed = c.U.KycCompleted,
            }));

            // ---- pending tweets and pay-in ----
            On("GET", "tweet/list", A.User, c =>
            {
                var u = c.U;
                int page = Math.Max(1, int.TryParse(c.Query("page"), out var p) ? p : 1);
                var total = u.Tweets.Count * (decimal)(u.TweetAmount ?? 0);
                return R(200, "", new
                {
                    tweet_amount = M((decimal)(u.TweetAmount ?? 0)), total_pending_tweets = u.Tweets.Count, total_pending_amount = M(total), currency_symbol = Symbol[u.Currency],
                    btc_value = B(Math.Round(total / BtcRate[u.Currency], 8)),
                    pending_tweets = u.Tweets.Skip((page - 1) * 10).Take(10).Select(t => new { tweet_id = t.Id, timestamp = t.Time, tweet_no = t.No, type = t.Type }),
                });
            });
            // DELETE answers 409 (not 400) on a failure: the client treats a DELETE's 400 as an expired session.
            On("DELETE", "tweet", A.User, c => c.U.Tweets.RemoveAll(t => t.Id == (int)c.Num("tweet_id")) > 0 ? R(200, "Tweet removed") : R(409, "No such pending tweet"));
            On("DELETE", "tweet/remove-all", A.User, c => { c.U.Tweets.Clear(); return R(200, "All pending tweets removed"); });
            On("GET", "transaction/funding-summary", A.User, c =>
            {
                var u = c.U;
                var req = decimal.TryParse(c.Query("req_amount"), NumberStyles.Float, CultureInfo.InvariantCulture, out var r) ? r : 0;
                if (req <= 0 && u.TweetAmount == null) return R(445, "Please set your rule");
                var net = req > 0 ? req : u.Tweets.Count * (decimal)u.TweetAmount;
                var fee = Math.Round(net * FeePercent / 100, 2);
                return R(200, "", new
                {
                    currency_symbol = Symbol[u.Currency], total_pending_tweets = req > 0 ? 0 : u.Tweets.Count, total_pending_amount = M(net), crypto_exchange_rate = M(BtcRate[u.Currency]),
                    transaction_fee = (long)FeePercent, transaction_fee_amount = M(fee), total_amount_due = M(net + fee), has_funding_limit = net + fee > FundingLimit,
                    limit_balance = M(FundingLimit), svd_exchange_rate = M(SvdRate),
                });
            });
            On("POST", "transaction/epg-payment", A.User, c => PayIn(c, "EPG"));
            On("POST", "transaction/initiate-payment", A.User, c => PayIn(c, c.Str("method")));
            On("GET", "transaction/all", A.User, c => Transactions(c, null));
            On("GET", "transaction/payin", A.User, c => Transactions(c, "payin"));
            On("GET", "transaction/payout", A.User, c => Transactions(c, "payout"));

            // ---- payout ----
            On("GET", "transaction/iban/{iban}", A.User, c =>
            {
                var iban = (c.Route("iban") ?? "").Replace(" ", "").ToUpperInvariant();
                var error = IbanError(iban);
                if (error != null) return Err(400, "iban", error);
                var (name, swift) = Bank(iban);
                return R(200, "", new { requestReference = Guid.NewGuid(), bankSwiftCode = swift, bankName = name, sepaReachable = true, sepaInstReachable = false });
            });
            On("POST", "transaction/skrill-check", A.User, c => EmailOk(c.Str("recipient_email"))
                ? R(200, "Skrill account accepted", Norm(c.Str("recipient_email")))
                : Err(400, "recipient_email", "Please enter a valid Skrill e-mail address"));
            On("GET", "transaction/locked-payout-breakdown", A.User, c =>
            {
                var u = c.U;
                var rate = BtcRate[u.Currency];
                var available = st.Available(u);
                return R(200, "", new
                {
                    total_balance_fiat_currency = M(Math.Round(u.Btc * rate, 2)), total_balance_crypto_currency = B(u.Btc),
                    payout_balance_available_fiat = M(Math.Round(available * rate, 2)), payout_balance_available_crypto = B(available),
                    locked_payout_transactions = st.Locked(u).Select(t => new { currency_code = u.Currency, crypto_value = B(t.Btc), payout_timer = t.UnlockAt, fiat_value = Math.Round(t.Btc * rate, 2) }),
                });
            });
            On("POST", "transaction/payout-summary", A.User, c =>
            {
                var u = c.U;
                var type = c.Str("type") ?? "cj";
                bool skrill = type.Contains("skrill");
                var payee = skrill ? Norm(c.Str("beneficiary_email")) : (c.Str("payee_iban") ?? "").Replace(" ", "").ToUpperInvariant();
                var amount = Math.Round(c.Num("amount") / 100m, 2);
                var rate = BtcRate[u.Currency];
                if (u.Kyc != "completed") return R(400, "Please verify your account before a payout");
                if (skrill ? !EmailOk(payee) : IbanError(payee) != null) return Err(400, "payee_iban", skrill ? "Please enter a valid Skrill e-mail address" : IbanError(payee));
                // The app's Skrill summary reads every error from errors.payee_iban, the bank one from errors.amount.
                var amountKey = skrill ? "payee_iban" : "amount";
                if (amount < MinPayout) return Err(400, amountKey, $"The amount must be at least {M(MinPayout)} {Symbol[u.Currency]}");
                if (amount > Math.Round(st.Available(u) * rate, 2)) return Err(400, amountKey, "The amount is more than your available balance");
                var fee = Math.Round(amount * FeePercent / 100, 2);
                var q = new Txn { Code = "PO" + Rand(8), Type = "payout", Method = skrill ? "skrill" : "cj", Status = "quoted", Currency = u.Currency, User = u, Payee = payee, Amount = amount, Fee = fee, Rate = rate, Btc = Math.Round(amount / rate, 8) };
                st.Quotes[q.Code] = q;
                return R(200, "", new
                {
                    code = q.Code, currency_code = u.Currency, currency_symbol = Symbol[u.Currency], crypto_value = B(q.Btc), crypto_exchange_value = M(amount),
                    crypto_exchange_rate = M(rate), svd_exchange_rate = M(SvdRate), transaction_fee_per = (long)FeePercent, transaction_fee = M(fee),
                    payout_fee_amount = M(fee), total_payout_amount = M(amount - fee), euro_amount = (long)Math.Round(amount / rate * BtcRate["EUR"] * 100),
                    payee, type, user_id = u.Id, timestamp = DateTimeOffset.UtcNow.ToUnixTimeSeconds(),
                }, beneficiaryEmail: skrill ? payee : null);
            });
            On("POST", "transaction/payout-payment", A.User, c =>
            {
                var u = c.U;
                if (!st.Quotes.TryGetValue(c.Str("code") ?? "", out var q) || q.User != u) return R(400, "This payout is not known, please start again");
                if (q.Btc > st.Available(u)) return R(400, "The amount is more than your available balance");
                st.Quotes.Remove(q.Code);
                (q.Status, q.Created) = ("completed", DateTimeOffset.UtcNow);
                u.Btc -= q.Btc;
                u.Txns.Add(q);
                return R(200, "Your payout is on its way");
            });

            // ---- events ----
            On("GET", "event/listByUser", A.User, c => R(200, "", new
            {
                kyc_completed = c.U.Events.Contains("kyc_completed"), kyc_started = c.U.Events.Contains("kyc_started") || c.U.Docs.Keys.Any(k => k != "avatar"),
                first_top_up = c.U.Events.Contains("first_top_up"),
            }));
            On("POST", "event/store_event", A.User, c =>
            {
                var name = c.Str("name");
                var code = c.Str("code");
                if (name is not ("first_top_up" or "kyc_completed" or "kyc_started")) return Err(400, "name", "Unknown event");
                if ((code != null || name == "first_top_up") && !c.U.Txns.Any(t => t.Code == code && t.Status == "completed")) return Err(400, "code", "This payment is not completed");
                c.U.Events.Add(name);
                return R(200, "Event stored");
            });

            // ---- pages and files the app opens by URL ----
            app.MapGet("files/{id}", (string id) =>
            {
                lock (st) return st.Files.TryGetValue(id, out var d) ? Results.File(d.Bytes, d.ContentType) : Results.NotFound();
            });
            app.MapGet("pay/{code}", (string code) =>
            {
                lock (st)
                {
                    var t = st.Users.SelectMany(u => u.Txns).FirstOrDefault(x => x.Code == code && x.Type == "payin");
                    return t == null ? Results.NotFound() : Results.Content(
                        $"<html><body><h1>Card payment (stand-in gateway)</h1><p>Payment code: {t.Code}</p><p>Amount: {M(t.Amount)} {t.Currency}</p><p>Status: {(t.Status == "completed" ? "paid" : "unpaid")}</p></body></html>", "text/html");
                }
            });
            app.MapGet("kyc-web/{token}", (string token) =>
            {
                lock (st)
                {
                    var u = st.Users.FirstOrDefault(x => x.WebKyc == token);
                    return u == null ? Results.NotFound() : Results.Content($"<html><body><h1>Identity check (stand-in)</h1><p>{u.Email}: {u.Kyc}</p></body></html>", "text/html");
                }
            });
            app.MapGet("feed", () => Results.Content("<html><body><h1>Tweet of the day</h1></body></html>", "text/html"));
        }
    }
}

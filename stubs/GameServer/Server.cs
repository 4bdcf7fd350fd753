// Stand-in for the game's PHP server (Constants.DATABASE_URL + "*.php"): a small HTTP server on
// 127.0.0.1 that keeps players, games, chats and TV shows in memory and answers every endpoint in
// the format its caller parses. Reached as an HTTP proxy (absolute request URIs) or directly.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Threading.Tasks;

namespace GameServer
{
	/// <summary>
	/// The in-memory game server. Every answer is HTTP 200; a refusal is an empty body.
	/// </summary>
	public class Server
	{
		class Player
		{
			public string Alias, Name = "", Password = "", Picture = "", Email = "", Facebook = "", Twitter = "", Version = "", MergedInto;
			public int UserId, Credits, Wins, Draws, Losses, Highscore, Language;
			public bool Premium;
		}

		class Game
		{
			public int Id, Dictionary, Turn, Rounds, OwnerWon, RivalWon, OpenFor, FinishedFor;
			public string Owner, Rival = "", RivalName = "", RivalPicture = "", Combinations = "", Open, Finished;
			public bool Random, OwnerDeleted, RivalDeleted;
			public long Updated;
		}

		class Chat
		{
			// Lines[0] the owner's, Lines[1] the rival's; Seen[side] = how many of the other side's lines that side has had.
			public List<Dictionary<string, string>>[] Lines = { new(), new() };
			public int[] Seen = new int[2];
		}

		record Show(int Id, string Letters, DateTime Start);

		static readonly JsonSerializerOptions Json = new() { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };

		readonly object gate = new object();
		readonly Dictionary<string, Player> players = new();
		readonly List<Game> games = new();
		readonly Dictionary<string, Chat> chats = new();
		readonly List<Dictionary<string, string>> stored = new(); // show scores, purchases, purchase errors
		readonly List<Show> shows = new();
		int nextUserId = 1000;
		TcpListener listener;

		public int Port { get; private set; }

		/// <summary>
		/// Set by a test: no show is on air (currentshow answers none; the upcoming ones stay).
		/// </summary>
		public bool NoShowOnAir { get; set; }

		/// <summary>The endpoints stored without an answer of their own (show scores, purchases, purchase errors).</summary>
		public IReadOnlyList<Dictionary<string, string>> Stored { get { lock (gate) return stored.ToList(); } }

		public Server()
		{
			// One show on air now (an hour either side), then one a week for three weeks.
			DateTime now = DateTime.Now;
			now = new DateTime(now.Year, now.Month, now.Day, now.Hour, now.Minute, 0);
			shows.Add(new Show(1, "E,R", now.AddHours(-1)));
			shows.Add(new Show(2, "A,N", now.AddDays(7)));
			shows.Add(new Show(3, "O,T", now.AddDays(14)));
			shows.Add(new Show(4, "I,S", now.AddDays(21)));
		}

		/// <summary>
		/// Listens on 127.0.0.1 at the port (0 = any free port).
		/// </summary>
		public void Start(int port = 0)
		{
			listener = new TcpListener(IPAddress.Loopback, port);
			listener.Start();
			Port = ((IPEndPoint)listener.LocalEndpoint).Port;
			_ = AcceptLoop(listener);
		}

		async Task AcceptLoop(TcpListener l)
		{
			while (true)
			{
				TcpClient client;
				try { client = await l.AcceptTcpClientAsync(); }
				catch (Exception) { return; }
				_ = Task.Run(() => Serve(client));
			}
		}

		// Minimal HTTP/1.1: request line, headers, Content-Length body; one answer, then close.
		void Serve(TcpClient client)
		{
			using (client)
			{
				try
				{
					NetworkStream stream = client.GetStream();
					var buffer = new List<byte>();
					var chunk = new byte[8192];
					int headerEnd = -1;
					while (headerEnd < 0)
					{
						int n = stream.Read(chunk, 0, chunk.Length);
						if (n <= 0) return;
						buffer.AddRange(chunk.Take(n));
						headerEnd = IndexOf(buffer, "\r\n\r\n"u8.ToArray());
					}
					string[] head = Encoding.ASCII.GetString(buffer.GetRange(0, headerEnd).ToArray()).Split("\r\n");
					string[] requestLine = head[0].Split(' ');
					int length = 0;
					foreach (string header in head.Skip(1))
					{
						int colon = header.IndexOf(':');
						if (colon < 0) continue;
						string name = header[..colon].Trim().ToLowerInvariant(), value = header[(colon + 1)..].Trim();
						if (name == "content-length") int.TryParse(value, out length);
						if (name == "expect" && value.ToLowerInvariant() == "100-continue") stream.Write("HTTP/1.1 100 Continue\r\n\r\n"u8);
					}
					var body = buffer.Skip(headerEnd + 4).ToList();
					while (body.Count < length)
					{
						int n = stream.Read(chunk, 0, chunk.Length);
						if (n <= 0) break;
						body.AddRange(chunk.Take(n));
					}
					string target = requestLine.Length > 1 ? requestLine[1] : "/";
					string path = Uri.TryCreate(target, UriKind.Absolute, out Uri uri) ? uri.AbsolutePath : target.Split('?')[0];
					string endpoint = path[(path.LastIndexOf('/') + 1)..];
					string answer;
					lock (gate) { answer = Handle(endpoint, Encoding.UTF8.GetString(body.Take(length).ToArray())); }
					byte[] payload = Encoding.UTF8.GetBytes(answer);
					stream.Write(Encoding.ASCII.GetBytes("HTTP/1.1 200 OK\r\nContent-Type: text/plain; charset=utf-8\r\nContent-Length: " + payload.Length + "\r\nConnection: close\r\n\r\n"));
					stream.Write(payload);
				}
				catch (IOException) { }
			}
		}

		static int IndexOf(List<byte> data, byte[] pattern)
		{
			for (int i = 0; i + pattern.Length <= data.Count; i++)
			{
				int j = 0;
				while (j < pattern.Length && data[i + j] == pattern[j]) j++;
				if (j == pattern.Length) return i;
			}
			return -1;
		}

		static long Now => DateTimeOffset.UtcNow.ToUnixTimeSeconds();
		static string S(int value) => value.ToString(CultureInfo.InvariantCulture);
		static int Int(string value) => int.TryParse(value, NumberStyles.Integer, CultureInfo.InvariantCulture, out int v) ? v : 0;
		static string ToJson(object value) => JsonSerializer.Serialize(value, Json);

		/// <summary>
		/// Answers one request: checks sig, then runs the endpoint.
		/// </summary>
		string Handle(string endpoint, string body)
		{
			var form = new Dictionary<string, string>();
			foreach (string pair in body.Split('&', StringSplitOptions.RemoveEmptyEntries))
			{
				int eq = pair.IndexOf('=');
				string key = eq < 0 ? pair : pair[..eq], value = eq < 0 ? "" : pair[(eq + 1)..];
				form[Uri.UnescapeDataString(key.Replace('+', ' '))] = Uri.UnescapeDataString(value.Replace('+', ' '));
			}
			int signedEnd = body.StartsWith("sig=") ? 0 : body.IndexOf("&sig=", StringComparison.Ordinal);
			if (signedEnd < 0 || !form.TryGetValue("sig", out string sig)
				|| Convert.ToHexStringLower(SHA1.HashData(Encoding.UTF8.GetBytes(body[..signedEnd]))) != sig.ToLowerInvariant())
			{
				Console.WriteLine("[server] bad sig for " + endpoint);
				return "";
			}
			string F(string key) => form.TryGetValue(key, out string v) ? v : "";
			string note = "";
			string answer = endpoint switch
			{
				"login_user.php" => Login(F("type").ToUpperInvariant(), F("id"), F("display_name"), F("password"), F("picture"), F("language"), F("version"), out note),
				"validate_user.php" => Validate(F("email").ToLowerInvariant(), F("password"), out note),
				"link_user.php" => Link(F("alias"), F("type").ToUpperInvariant(), F("id").ToLowerInvariant(), F("display_name"), F("picture"), out note),
				"request_password.php" => RequestPassword(F("email").ToLowerInvariant(), out note),
				"save_credits.php" => SaveCredits(F("alias"), F("credits"), F("reason"), out note),
				"merge_user.php" => Merge(F("alias"), F("email").ToLowerInvariant(), F("password"), out note),
				"delete_session.php" => DeleteSession(F("alias"), F("game_id"), out note),
				"create_session.php" => CreateSession(F("owner_id"), F("rival_id"), F("rival_type").ToUpperInvariant(), Int(F("dictionary_id")), F("display_name"), F("picture"), out note),
				"load_sessions.php" => LoadSessions(F("alias"), out note),
				"load_session_data.php" => LoadSessionData(F("game_id"), out note),
				"save_open_session_data.php" => SaveOpen(form, out note),
				"save_finished_session_data.php" => SaveFinished(form, out note),
				"clear_finished_session_data.php" => ClearFinished(form, out note),
				"resign_session.php" => Resign(F("game_id"), out note),
				"handle_chat_data.php" => HandleChat(form, out note),
				"currentshow.php" => CurrentShow(out note),
				"upcomingshows.php" => UpcomingShows(out note),
				"saveshowdata.php" or "save_iap_error.php" or "save_purchase.php" => Store(endpoint, form, out note),
				_ => null
			};
			if (answer == null)
			{
				Console.WriteLine("[server] unknown endpoint " + endpoint);
				return "";
			}
			Console.WriteLine("[server] " + endpoint.Replace(".php", "") + " " + note);
			return answer;
		}

		#region Users
		Dictionary<string, string> Profile(Player p)
		{
			return new Dictionary<string, string> {
				["alias"] = p.Alias, ["userid"] = S(p.UserId), ["display_name"] = p.Name, ["picture"] = p.Picture,
				["credits"] = S(p.Credits), ["wins"] = S(p.Wins), ["draws"] = S(p.Draws), ["losses"] = S(p.Losses), ["highscore"] = S(p.Highscore),
				["user_id"] = p.Email, ["facebook_id"] = p.Facebook, ["twitter_id"] = p.Twitter,
				// UserProfile reads it with HandleData.StringToBool, which takes "true" only.
				["ispremium"] = p.Premium ? "true" : "false"
			};
		}

		Player Find(string alias) => alias != null && players.TryGetValue(alias, out Player p) ? p : null;

		string Login(string type, string id, string name, string password, string picture, string language, string version, out string note)
		{
			note = "refused";
			if (type != "A") id = id.ToLowerInvariant();
			if (type == "A" && id == "")
			{
				int n = nextUserId;
				while (players.ContainsKey("A_" + n)) n++;
				id = S(n);
			}
			if (!"AEFT".Contains(type) || type.Length != 1 || id == "") return "";
			Player p = Find(type + "_" + id);
			if (p == null && type != "A") p = players.Values.FirstOrDefault(x => type == "E" ? x.Email == id : type == "F" ? x.Facebook == id : type == "T" && x.Twitter == id);
			if (p != null && type == "E" && p.Password != password) return "";
			bool isNew = p == null;
			if (isNew)
			{
				if (type == "E" && name == "") return "";
				p = new Player { Alias = type + "_" + id, UserId = nextUserId++, Name = name, Password = password, Picture = picture };
				if (type == "E") p.Email = id;
				if (type == "F") p.Facebook = id;
				if (type == "T") p.Twitter = id;
				players[p.Alias] = p;
			}
			if (p.MergedInto != null) p = players[p.MergedInto];
			if (language != "") p.Language = Int(language);
			if (version != "") p.Version = version;
			note = p.Alias + (isNew ? " new" : "");
			var answer = Profile(p);
			// UserProfile treats any "new" key as a first login, so an old account has none.
			if (isNew) answer["new"] = "1";
			return ToJson(answer);
		}

		string Validate(string email, string password, out string note)
		{
			Player p = Find("E_" + email);
			note = email + (p == null ? " new" : p.Password == password ? " valid" : " incorrect");
			if (p == null) return ToJson(new Dictionary<string, string> { ["new"] = "1" });
			if (p.Password != password) return ToJson(new Dictionary<string, string> { ["incorrect"] = "1" });
			return ToJson(new Dictionary<string, string> { ["valid"] = "1", ["display_name"] = p.Name });
		}

		string Link(string alias, string type, string id, string name, string picture, out string note)
		{
			Player p = Find(alias);
			note = alias + " " + type + " " + id;
			if (p == null || id == "" || (type != "F" && type != "T")) return "";
			if (type == "F") p.Facebook = id; else p.Twitter = id;
			if (p.Name == "") p.Name = name;
			if (p.Picture == "") p.Picture = picture;
			return ToJson(Profile(p));
		}

		string RequestPassword(string email, out string note)
		{
			bool known = Find("E_" + email) != null;
			note = email + (known ? " sent" : " unknown");
			if (known) Console.WriteLine("[server] password mail to " + email);
			return ToJson(new Dictionary<string, string> { [known ? "sent" : "unknown"] = "1" });
		}

		string SaveCredits(string alias, string credits, string reason, out string note)
		{
			Player p = Find(alias);
			note = alias + " " + credits + " " + reason;
			if (p == null) return "";
			p.Credits = Int(credits);
			return ToJson(new Dictionary<string, string> { ["credits"] = S(p.Credits) });
		}

		string Merge(string alias, string email, string password, out string note)
		{
			Player p = Find(alias), other = Find("E_" + email);
			note = alias + " <- " + email;
			if (p == null || other == null || other == p || other.Password != password || other.MergedInto != null) return "";
			var answer = new Dictionary<string, string> { ["credits"] = S(other.Credits), ["wins"] = S(other.Wins), ["draws"] = S(other.Draws), ["losses"] = S(other.Losses), ["highscore"] = S(other.Highscore) };
			if (other.Facebook != "") answer["facebook_id"] = p.Facebook = other.Facebook;
			if (other.Twitter != "") answer["twitter_id"] = p.Twitter = other.Twitter;
			p.Credits += other.Credits; p.Wins += other.Wins; p.Draws += other.Draws; p.Losses += other.Losses;
			p.Highscore = Math.Max(p.Highscore, other.Highscore);
			p.Email = email;
			p.Password = other.Password;
			other.MergedInto = p.Alias;
			return ToJson(answer);
		}
		#endregion

		#region Games
		Game FindGame(string id) => games.FirstOrDefault(g => S(g.Id) == id);

		Chat ChatOf(Game g)
		{
			string key = g.Owner + "|" + g.Rival;
			if (!chats.TryGetValue(key, out Chat chat)) chats[key] = chat = new Chat();
			return chat;
		}

		/// <summary>
		/// One game as a load_sessions row, seen by the viewer (an alias).
		/// </summary>
		string Row(Game g, string viewer)
		{
			var row = new Dictionary<string, string> {
				["game_id"] = S(g.Id), ["owner_id"] = g.Owner, ["rival_id"] = g.Rival, ["dictionary_id"] = S(g.Dictionary),
				["turn"] = S(g.Turn), ["rounds_played"] = S(g.Rounds), ["owner_won"] = S(g.OwnerWon), ["rival_won"] = S(g.RivalWon),
				["time"] = Now.ToString(CultureInfo.InvariantCulture), ["last_update"] = g.Updated.ToString(CultureInfo.InvariantCulture),
				["owner_deleted_session"] = g.OwnerDeleted ? "1" : "0", ["rival_deleted_session"] = g.RivalDeleted ? "1" : "0"
			};
			int side = viewer == g.Owner ? 0 : 1;
			string opponent = side == 0 ? g.Rival : g.Owner;
			// A waiting random game has no opponent: no opponent keys (Session reads an ID from opponent_name's presence).
			if (opponent != "")
			{
				Player p = Find(opponent);
				row["opponent_name"] = p != null ? p.Name : side == 0 && g.RivalName != "" ? g.RivalName : opponent[2..];
				row["opponent_picture"] = p != null ? p.Picture : side == 0 ? g.RivalPicture : "";
				row["opponent_language"] = S(p?.Language ?? 0);
				if (!string.IsNullOrEmpty(p?.Version)) row["opponent_version"] = p.Version;
				Chat chat = ChatOf(g);
				row["chat_id"] = g.Owner + "|" + g.Rival;
				row["new_messages"] = S(Math.Max(0, chat.Lines[1 - side].Count - chat.Seen[side]));
			}
			return ToJson(row);
		}

		string CreateSession(string owner, string rivalId, string rivalType, int dictionary, string name, string picture, out string note)
		{
			Game g;
			if (rivalId == "")
			{
				g = games.FirstOrDefault(x => x.Random && x.Rival == "" && x.Dictionary == dictionary && x.Owner != owner && x.Turn != -1 && !x.OwnerDeleted);
				if (g != null)
				{
					g.Rival = owner;
					g.Updated = Now;
					note = owner + " joins game " + g.Id + " of " + g.Owner;
					return Row(g, owner);
				}
				if (games.Any(x => x.Random && x.Rival == "" && x.Owner == owner && !x.OwnerDeleted))
				{
					note = owner + " already waits";
					return "";
				}
				// Waiting for an opponent: the turn is the rival's, who plays first on joining.
				g = new Game { Owner = owner, Random = true, Turn = 1 };
				note = owner + " waits for a random opponent";
			}
			else
			{
				string rival = rivalType + "_" + (rivalType == "A" ? rivalId : rivalId.ToLowerInvariant());
				// A player who linked or merged that address already has an alias of another kind.
				Player known = Find(rival) ?? players.Values.FirstOrDefault(x => rivalType == "E" ? x.Email == rivalId.ToLowerInvariant() : rivalType == "F" ? x.Facebook == rivalId : rivalType == "T" && x.Twitter == rivalId.ToLowerInvariant());
				if (known != null) rival = known.MergedInto ?? known.Alias;
				note = owner + " invites " + rival;
				if (rival == owner || rivalType.Length != 1) return "";
				g = new Game { Owner = owner, Rival = rival, Turn = 0, RivalName = name, RivalPicture = picture };
			}
			g.Id = games.Count + 1;
			g.Dictionary = dictionary;
			g.Updated = Now;
			games.Add(g);
			note += ": game " + g.Id;
			return Row(g, owner);
		}

		string LoadSessions(string alias, out string note)
		{
			var mine = games.Where(g => alias != "" && (g.Owner == alias || g.Rival == alias)).ToList();
			note = alias + " " + mine.Count + " games";
			return string.Join("\n", mine.Select(g => Row(g, alias)));
		}

		/// <summary>
		/// For the player whose turn it is: the last letter combinations, and the other's round to
		/// equalize (open_session), a finished round to view (finished_session), or new.
		/// </summary>
		string LoadSessionData(string gameId, out string note)
		{
			Game g = FindGame(gameId);
			note = "game " + gameId;
			if (g == null || g.Turn < 0) return "";
			var data = new Dictionary<string, string>();
			if (g.Combinations != "") data["last_combinations"] = g.Combinations;
			if (g.Open != null && g.OpenFor == g.Turn) data["open_session"] = g.Open;
			if (g.Finished != null && g.FinishedFor == g.Turn) data["finished_session"] = g.Finished;
			if (!data.ContainsKey("open_session") && !data.ContainsKey("finished_session")) data["new"] = "1";
			note += " " + string.Join(",", data.Keys);
			return ToJson(data);
		}

		void SaveTotals(Dictionary<string, string> form, bool all)
		{
			Player p = Find(form.GetValueOrDefault("alias"));
			if (p == null) return;
			p.Credits = Int(form.GetValueOrDefault("credits"));
			if (!all) return;
			p.Wins = Int(form.GetValueOrDefault("wins"));
			p.Draws = Int(form.GetValueOrDefault("draws"));
			p.Losses = Int(form.GetValueOrDefault("losses"));
			p.Highscore = Int(form.GetValueOrDefault("highscore"));
		}

		string SaveOpen(Dictionary<string, string> form, out string note)
		{
			Game g = FindGame(form.GetValueOrDefault("game_id"));
			note = "game " + form.GetValueOrDefault("game_id");
			if (g == null) return "";
			g.Turn = Int(form.GetValueOrDefault("turn"));
			g.Open = form.GetValueOrDefault("open_session", "");
			g.OpenFor = g.Turn;
			g.Combinations = form.GetValueOrDefault("last_combinations", "");
			g.Updated = Now;
			SaveTotals(form, false);
			note += " turn " + g.Turn;
			if (form.ContainsKey("receiver_alias")) Console.WriteLine("[server] push to " + form["receiver_alias"] + ": " + form.GetValueOrDefault("message"));
			return ToJson(new Dictionary<string, string> { ["saved"] = "1" });
		}

		string SaveFinished(Dictionary<string, string> form, out string note)
		{
			Game g = FindGame(form.GetValueOrDefault("game_id"));
			note = "game " + form.GetValueOrDefault("game_id");
			if (g == null) return "";
			// The saver has equalized the other's round; the other views the result next.
			g.Finished = form.GetValueOrDefault("finished_session", "");
			g.FinishedFor = form.GetValueOrDefault("alias") == g.Owner ? 1 : 0;
			g.Open = null;
			g.Rounds = Int(form.GetValueOrDefault("rounds_played"));
			g.OwnerWon = Int(form.GetValueOrDefault("owner_won"));
			g.RivalWon = Int(form.GetValueOrDefault("rival_won"));
			g.Updated = Now;
			SaveTotals(form, true);
			note += " rounds " + g.Rounds + " won " + g.OwnerWon + "-" + g.RivalWon;
			return ToJson(new Dictionary<string, string> { ["saved"] = "1" });
		}

		string ClearFinished(Dictionary<string, string> form, out string note)
		{
			Game g = FindGame(form.GetValueOrDefault("game_id"));
			note = "game " + form.GetValueOrDefault("game_id");
			if (g == null) return "";
			if (g.FinishedFor == (form.GetValueOrDefault("alias") == g.Owner ? 0 : 1)) g.Finished = null;
			SaveTotals(form, true);
			return ToJson(new Dictionary<string, string> { ["cleared"] = "1" });
		}

		string Resign(string gameId, out string note)
		{
			Game g = FindGame(gameId);
			note = "game " + gameId;
			if (g == null) return "";
			g.Turn = -1;
			g.Updated = Now;
			return ToJson(new Dictionary<string, string> { ["resigned"] = "1" });
		}

		string DeleteSession(string alias, string gameId, out string note)
		{
			Game g = FindGame(gameId);
			note = alias + " game " + gameId;
			if (g == null || (alias != g.Owner && alias != g.Rival)) return "";
			if (alias == g.Owner) g.OwnerDeleted = true; else g.RivalDeleted = true;
			return ToJson(new Dictionary<string, string> { ["deleted"] = "1" });
		}

		/// <summary>
		/// Keeps each side's lines (a post carries all of the poster's lines); a load answers both
		/// lists, a poll only the other side's list with its count of new lines.
		/// </summary>
		string HandleChat(Dictionary<string, string> form, out string note)
		{
			string owner = form.GetValueOrDefault("owner_id", ""), rival = form.GetValueOrDefault("rival_id", "");
			string key = owner + "|" + rival;
			if (!chats.TryGetValue(key, out Chat chat)) chats[key] = chat = new Chat();
			int side = form.GetValueOrDefault("is_owner") == "1" ? 0 : 1, other = 1 - side;
			string messages = form.GetValueOrDefault("messages", "");
			if (messages != "")
			{
				try
				{
					using JsonDocument doc = JsonDocument.Parse(messages);
					chat.Lines[side] = doc.RootElement.EnumerateArray().Select(e => new Dictionary<string, string> {
						["line"] = Text(e, "line"), ["time"] = Text(e, "time") }).ToList();
				}
				catch (Exception) { }
			}
			// A line's time is this time plus the game's seconds since, which the host runs faster than
			// the clock: the chat's time never falls behind a line's, so new lines sort after old ones.
			double latest = chat.Lines.SelectMany(l => l).Select(l => double.TryParse(l["time"], NumberStyles.Float, CultureInfo.InvariantCulture, out double t) ? t : 0).DefaultIfEmpty(0).Max();
			var answer = new Dictionary<string, string> { ["time"] = Math.Max(Now, (long)Math.Ceiling(latest)).ToString(CultureInfo.InvariantCulture), ["chat_id"] = key };
			int fresh = chat.Lines[other].Count - chat.Seen[side];
			string name = other == 0 ? "owner" : "rival";
			if (form.GetValueOrDefault("load") == "1")
			{
				answer["owner_messages"] = ToJson(chat.Lines[0]);
				answer["rival_messages"] = ToJson(chat.Lines[1]);
			}
			else if (fresh > 0)
			{
				answer[name + "_new_messages"] = S(fresh);
				answer[name + "_messages"] = ToJson(chat.Lines[other]);
			}
			chat.Seen[side] = chat.Lines[other].Count;
			note = key + " " + (side == 0 ? "owner" : "rival") + " has " + chat.Lines[side].Count + " lines, " + Math.Max(0, fresh) + " new for it";
			return ToJson(answer);
		}

		static string Text(JsonElement e, string property)
		{
			if (!e.TryGetProperty(property, out JsonElement v)) return "";
			return v.ValueKind == JsonValueKind.String ? v.GetString() : v.GetRawText();
		}
		#endregion

		#region Shows and records
		static Dictionary<string, string> ShowData(Show s) => new() {
			["showid"] = S(s.Id), ["lettercombination"] = s.Letters, ["validdate"] = s.Start.ToString("yyyyMMddHHmm00", CultureInfo.InvariantCulture), ["doctype"] = "tvshows"
		};

		string CurrentShow(out string note)
		{
			Show show = NoShowOnAir ? null : shows.FirstOrDefault(s => s.Start <= DateTime.Now && DateTime.Now < s.Start.AddHours(2));
			note = show == null ? "none on air" : "show " + show.Id + " " + show.Letters;
			return show == null ? "" : ToJson(ShowData(show));
		}

		string UpcomingShows(out string note)
		{
			var later = shows.Where(s => s.Start > DateTime.Now).Select(ShowData).ToList();
			note = later.Count + " shows";
			return ToJson(later);
		}

		string Store(string endpoint, Dictionary<string, string> form, out string note)
		{
			var record = new Dictionary<string, string>(form) { ["endpoint"] = endpoint };
			stored.Add(record);
			note = string.Join(" ", new[] { "alias", "userid", "product_id", "productid", "tvshowid", "score", "error" }.Where(form.ContainsKey).Select(k => k + "=" + form[k]));
			if (endpoint == "save_purchase.php" && form.GetValueOrDefault("product_id") == "inapp_removeads" && Find(form.GetValueOrDefault("alias")) is Player p) p.Premium = true;
			return ToJson(new Dictionary<string, string> { ["stored"] = "1" });
		}
		#endregion
	}
}

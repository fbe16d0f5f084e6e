// Stand-in for the game's server (not rebuilt): the race (Race, RaceRoot; screen 1401), answered from
// the request's fields and data/race.json (the numbers of 002_Battle/res/Data/rac2: its conf, attr,
// item and reward sections, and its schedule: a field's race opens every 'every' seconds from
// midnight, numbered from 'first', takes bets for 'betClose' seconds and starts when the next one
// opens). Each race is known by its number (the day and the schedule's event): its six racers'
// grades, and once it has started, the numbers the client draws its racers' speeds and items from
// (RaceRoot.getRandomInt, in the order Racer.Setup and RaceRoot.SetupRaceGame take them) with the
// finish order and times that those numbers give when run by the client's own rules (Racer: a
// frame of 1/30 s moves a racer its speed in track units; a boost or an item changes its speed for
// two seconds). The bets are kept in memory: a bet costs the
// field's diamonds and needs its level, and the prize of the backed racer's place is paid in money.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;

namespace GameServer
{
	static partial class Acts
	{
		class RaceRec
		{
			public int Id, EventId;
			public JsonNode Type;
			public DateTime Start, BetEnd;
			public int[][] Grades;                                          // by track: speed, boost, state, luck grade (1-5)
			public int[] Ranking, Times;                                    // by track, once the race has run
			public List<int> Rands;
		}

		class RaceBet { public int Id, RoleId, RaceId, Track; public bool Claimed; }

		static JsonNode RaceData => Data.Of("race.json");
		static readonly Dictionary<int, RaceRec> races = new Dictionary<int, RaceRec>();
		static readonly List<RaceBet> raceBets = new List<RaceBet>();
		static readonly DateTime raceEpoch = new DateTime(2000, 1, 1);

		// The race of the given number: the day since 2000-01-01 times 10000, plus the event.
		static RaceRec RaceById(int id)
		{
			if (races.TryGetValue(id, out var rec)) return rec;
			int eventId = id % 10000;
			JsonNode type = RaceData["types"].AsArray().LastOrDefault(t => eventId >= (int)t["first"]);
			if (type == null || id < 10000) return null;
			int every = (int)type["every"], k = eventId - (int)type["first"];
			if (k >= 86400 / every) return null;
			DateTime open = raceEpoch.AddDays(id / 10000).AddSeconds(k * every);
			var rnd = new Random(id);
			rec = new RaceRec { Id = id, EventId = eventId, Type = type, Start = open.AddSeconds(every), BetEnd = open.AddSeconds((int)type["betClose"]) };
			rec.Grades = Enumerable.Range(0, (int)RaceData["racers"]).Select(_ => Enumerable.Range(0, 4).Select(__ => rnd.Next(1, 6)).ToArray()).ToArray();
			return races[id] = rec;
		}

		// The race of the type open for bets now (the schedule's row that holds the time of day).
		static RaceRec RaceNow(JsonNode type)
		{
			DateTime now = DateTime.Now;
			int k = (int)(now.TimeOfDay.TotalSeconds / (int)type["every"]);
			return RaceById((now.Date - raceEpoch).Days * 10000 + (int)type["first"] + k);
		}

		static bool RaceRun(RaceRec rec) => DateTime.Now >= rec.Start;

		// The numbers of the race and the finish they give, as Racer and RaceRoot run them.
		static void RunRace(RaceRec rec)
		{
			if (rec.Ranking != null) return;
			JsonNode d = RaceData;
			var levels = d["levels"].AsArray();
			var rnd = new Random(rec.Id * 7 + 1);
			rec.Rands = new List<int>();
			int Draw(int a, int b) { int v = rnd.Next(Math.Min(a, b), Math.Max(a, b) + 1); rec.Rands.Add(v); return v; }
			int n = rec.Grades.Length, length = (int)d["length"];
			var baseSpeed = new float[n];
			var frenzy = new float[n];
			var lucks = new List<KeyValuePair<int, int>>();
			int total = 0;
			string[] cols = { "speed", "frenzy", "state", "luck" };
			for (int i = 0; i < n; i++)
			{
				var v = new int[4];
				for (int c = 0; c < 4; c++) v[c] = Draw((int)levels[rec.Grades[i][c] - 1][cols[c]], (int)levels[rec.Grades[i][c]][cols[c]]);
				float speed = v[0] / 100.0f, frenzyFrac = v[1], state = v[2];
				frenzy[i] = (int)d["frenzySpeedFac"] * (frenzyFrac + frenzyFrac * (state - 50) / 100) / 100;
				baseSpeed[i] = speed + speed * (state - 50) / 100;
				lucks.Add(new KeyValuePair<int, int>(total, total + v[3]));
				total += v[3];
			}
			// Each racer passes the two boosts (100); the items lie on the tracks that the draws pick.
			var onTrack = Enumerable.Range(0, n).Select(_ => d["frenzyLocs"].AsArray().Select(x => new KeyValuePair<float, int>((int)x, 100)).ToList()).ToList();
			var items = d["items"].AsArray();
			int weights = items.Sum(x => (int)x["chances"]);
			float start = length * (int)d["itemStart"] / 100f;
			int splint = length * ((int)d["itemEnd"] - (int)d["itemStart"]) / 100 / 10;
			for (int i = 0; i < (int)d["maxItem"]; i++)
			{
				float dis = start + splint * i + Draw(-splint, splint);
				int roll = Draw(1, weights), sum = 0, id = -1;
				foreach (var item in items)
					if (roll <= (sum += (int)item["chances"])) { id = (int)item["id"]; break; }
				roll = Draw(1, total);
				int track = lucks.FindIndex(l => roll > l.Key && roll <= l.Value);
				onTrack[track].Add(new KeyValuePair<float, int>(dis, id));
			}
			rec.Times = new int[n];
			for (int i = 0; i < n; i++)
			{
				var marks = onTrack[i].OrderBy(m => m.Key).ToList();
				float pos = 0, speed = baseSpeed[i];
				int ticks = 0, applied = 0, until = 0, next = 0;
				while (pos <= length)
				{
					if (applied != 0 && ticks >= until) { applied = 0; speed = baseSpeed[i]; }
					for (; next < marks.Count && pos >= marks[next].Key; next++)
					{
						int id = marks[next].Value;
						if (applied == 100 && id != 100) continue;
						applied = id;
						until = ticks + 60;
						speed = id == 100 ? baseSpeed[i] * frenzy[i]
							: baseSpeed[i] + (int)items.First(x => (int)x["id"] == id)["speedFac"] / 10f;
					}
					pos += speed;
					ticks++;
				}
				rec.Times[i] = ticks;
			}
			var order = Enumerable.Range(0, n).OrderBy(i => rec.Times[i]).ThenBy(i => i).ToList();
			rec.Ranking = Enumerable.Range(0, n).Select(i => order.IndexOf(i) + 1).ToArray();
		}

		static JsonArray IntArray(IEnumerable<int> v) => new JsonArray(v.Select(x => (JsonNode)x).ToArray());

		static int[] RaceSupporters(RaceRec rec) =>
			Enumerable.Range(1, rec.Grades.Length).Select(t => raceBets.Count(b => b.RaceId == rec.Id && b.Track == t)).ToArray();

		// A race as the client reads it: [number, event, racers' grades and model as text, ranking, supporters].
		static JsonArray RaceJson(RaceRec rec) => new JsonArray(rec.Id, rec.EventId,
			new JsonArray(rec.Grades.Select((g, i) => (JsonNode)IntArray(g.Append(i + 1))).ToArray()).ToJsonString(),
			IntArray(RaceRun(rec) ? RaceRanking(rec) : new int[0]), IntArray(RaceSupporters(rec)));

		static int[] RaceRanking(RaceRec rec) { RunRace(rec); return rec.Ranking; }

		// rac = [races bet on that have not run, [[bet, race, track]...], races run with a prize not taken, [[bet, race, track]...]]
		static readonly bool raceData = AddRoleData((role, json) =>
		{
			var mine = raceBets.Where(b => b.RoleId == role.Id && !b.Claimed).ToList();
			var waiting = mine.Where(b => !RaceRun(RaceById(b.RaceId))).ToList();
			var run = mine.Except(waiting).ToList();
			JsonArray Bets(List<RaceBet> l) => new JsonArray(l.Select(b => (JsonNode)new JsonArray(b.Id, b.RaceId, b.Track)).ToArray());
			JsonArray Races(List<RaceBet> l) => new JsonArray(l.Select(b => b.RaceId).Distinct().Select(id => (JsonNode)RaceJson(RaceById(id))).ToArray());
			json["rac"] = new JsonArray(Races(waiting), Bets(waiting), Races(run), Bets(run));
		});

		// 1701 the races open now, one of each field; 1702 supporters, 1703 ranking, 1704 result
		// ([numbers drawn, ranking, times in 1/30 s]) of a race; 1705 a bet on a track (1-6): the bet's
		// number as text; 1706 the prize of a bet.
		static readonly bool raceActs = Register((r, sid) =>
		{
			if (!inWorld.ContainsKey(sid)) return Fail(SessionLost);
			return Ok(new JsonArray(RaceData["types"].AsArray().Select(t => (JsonNode)RaceJson(RaceNow(t))).ToArray()));
		}, 1701)
		&& Register((r, sid) => RaceInfo(r, sid, 1702), 1702)
		&& Register((r, sid) => RaceInfo(r, sid, 1703), 1703)
		&& Register((r, sid) => RaceInfo(r, sid, 1704), 1704)
		&& Register((r, sid) =>
		{
			if (!inWorld.TryGetValue(sid, out var role)) return Fail(SessionLost);
			RaceRec rec = RaceById(r.Int());
			int track = r.Byte();
			if (rec == null) return Fail("没有这场比赛");
			if (DateTime.Now >= rec.BetEnd) return Fail("下注已截止");
			if (track < 1 || track > rec.Grades.Length) return Fail("没有这名选手");
			if (raceBets.Any(b => b.RoleId == role.Id && b.RaceId == rec.Id)) return Fail("本场比赛已下注");
			int cost = (int)rec.Type["diamonds"];
			if (DiamondOf(role) < cost) return Fail("钻石不够");
			if (LevelOf(role).lv < (int)rec.Type["lv"]) return Fail("级别不够");
			roleDiamonds[role.Id] = DiamondOf(role) - cost;
			var bet = new RaceBet { Id = raceBets.Count + 1, RoleId = role.Id, RaceId = rec.Id, Track = track };
			raceBets.Add(bet);
			return Ok(bet.Id.ToString());
		}, 1705)
		&& Register((r, sid) =>
		{
			if (!inWorld.TryGetValue(sid, out var role)) return Fail(SessionLost);
			int id = r.Int();
			RaceBet bet = raceBets.FirstOrDefault(b => b.Id == id && b.RoleId == role.Id);
			if (bet == null) return Fail("没有这笔下注");
			RaceRec rec = RaceById(bet.RaceId);
			if (!RaceRun(rec)) return Fail("比赛尚未结束");
			if (bet.Claimed) return Fail("奖金已领取");
			bet.Claimed = true;
			roleMoney[role.Id] = MoneyOf(role) + (int)rec.Type["prizes"][RaceRanking(rec)[bet.Track - 1] - 1];
			return Ok("");
		}, 1706);

		static byte[] RaceInfo(WireReader r, string sid, int act)
		{
			if (!inWorld.ContainsKey(sid)) return Fail(SessionLost);
			RaceRec rec = RaceById(r.Int());
			if (rec == null) return Fail("没有这场比赛");
			if (act == 1702) return Ok(IntArray(RaceSupporters(rec)));
			if (!RaceRun(rec)) return Fail("比赛尚未开始");
			RunRace(rec);
			if (act == 1703) return Ok(IntArray(rec.Ranking));
			return Ok(new JsonArray(IntArray(rec.Rands), IntArray(rec.Ranking), IntArray(rec.Times)));
		}
	}
}

// Stand-in for the game's server (not rebuilt): the pet home's explore and workshop. The explore
// (PetWorkUI's 幻境): 1217 a team of the home's free pets goes exploring for the explore science's
// minutes, 1218 its award once back (items into the bag by each pet's stars and level, and the
// home's points), 1219 the exploring broken off (no award); in the login data's "homeland" the
// teams out. The workshop (PetHomeWorkStudioUI): 1205 a good of an open box for the home's produce
// points (once), 1227 the next box opened for its crystal stuff; in "plahl" the produce points
// (5 more each 30 seconds, as the client counts), the goods, the sold ones and the open boxes.
// From data/pethomeexplore.json (pet_home_explore.txt's teams and times, pet_home.txt's workshop
// boxes and points); each role's home is kept in memory.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;

namespace GameServer
{
	static partial class Acts
	{
		static JsonNode PetHomeExploreData => Data.Of("pethomeexplore.json");

		class ExploreTeamRec
		{
			public List<int> Pets = new List<int>();
			public long Over;
		}

		partial class PetFarmRec
		{
			// the teams out exploring by their numbers
			public Dictionary<int, ExploreTeamRec> Exploring = new Dictionary<int, ExploreTeamRec>();
		}

		class WorkshopRec
		{
			public int Points, Opens;
			public long PointsSince;
			public List<int> Sold = new List<int>();
		}

		static readonly Dictionary<int, WorkshopRec> workshops = new Dictionary<int, WorkshopRec>();

		static JsonNode WorkshopData => PetHomeExploreData["workshop"];

		// The role's workshop, its produce points grown since they were last counted.
		static WorkshopRec WorkshopOf(RoleRec role)
		{
			long now = JavaTime(DateTimeOffset.Now);
			if (!workshops.TryGetValue(role.Id, out var w))
				w = workshops[role.Id] = new WorkshopRec { Points = (int)WorkshopData["producePoints"], Opens = (int)WorkshopData["opens"], PointsSince = now };
			long periods = (now - w.PointsSince) / (int)WorkshopData["regenMs"];
			w.Points = (int)Math.Min((int)WorkshopData["pointsMax"], w.Points + periods * (int)WorkshopData["regen"]);
			w.PointsSince += periods * (int)WorkshopData["regenMs"];
			return w;
		}

		// homeland[4]: [team, [pets], end] each team out.
		static JsonArray HomeExploreJson(RoleRec role) =>
			new JsonArray(PetFarmOf(role).Exploring.Select(t => (JsonNode)new JsonArray(t.Key,
				new JsonArray(t.Value.Pets.Select(p => (JsonNode)p).ToArray()), t.Value.Over)).ToArray());

		// plahl[4] and [5]: [type, number, count, produce points] each good, the sold goods' places.
		static JsonArray WorkshopGoodsJson() => WorkshopData["goods"].DeepClone().AsArray();

		static JsonArray WorkshopSoldJson(RoleRec role) => new JsonArray(WorkshopOf(role).Sold.Select(i => (JsonNode)i).ToArray());

		// The explore building's or science's level (building number 4).
		static int ExploreLevel(Dictionary<int, int> levels) => levels.TryGetValue(4, out int lv) ? lv : 0;

		static readonly bool petExploreActs = Register((r, sid) =>
		{
			// 1217 the team and its pets' ids: the science's teams, the building's pets a team.
			if (!inWorld.TryGetValue(sid, out var role)) return Fail(SessionLost);
			var f = PetFarmOf(role);
			int team = r.Int();
			List<int> pets = JsonNode.Parse(r.Utf()).AsArray().Select(p => (int)p).ToList();
			string scienceLv = ExploreLevel(f.Sciences).ToString();
			JsonNode teams = PetHomeExploreData["teams"][scienceLv], teamPets = PetHomeExploreData["teamPets"][ExploreLevel(PetHomeOf(role).Buildings).ToString()];
			if (teams == null || team < 1 || team > (int)teams) return Fail("该探险队伍尚未解锁");
			if (f.Exploring.ContainsKey(team)) return Fail("该队伍正在探险");
			if (pets.Count == 0 || teamPets == null || pets.Count > (int)teamPets) return Fail("无空闲位置");
			if (pets.Any(p => HomePetOf(role, p) == null)) return Fail("只有家园中的宠物才能探险");
			if (pets.Any(p => PetBusy(f, p))) return Fail("该宠物正忙");
			f.Exploring[team] = new ExploreTeamRec { Pets = pets, Over = JavaTime(DateTimeOffset.Now) + (int)PetHomeExploreData["minutes"][scienceLv] * 60000L };
			return Ok("");
		}, 1217) && Register((r, sid) =>
		{
			// 1218 the award of a team back: each award item by the pets' stars and tenths of level.
			if (!inWorld.TryGetValue(sid, out var role)) return Fail(SessionLost);
			var f = PetFarmOf(role);
			int num = r.Int();
			if (!f.Exploring.TryGetValue(num, out var team)) return Fail("该队伍没有在探险");
			if (JavaTime(DateTimeOffset.Now) < team.Over) return Fail("探险尚未结束");
			int share = team.Pets.Select(id => PetsOf(role).First(p => (int)p[0] == id))
				.Sum(p => (int)PetHomeBuildingsData["stars"][((int)p[1]).ToString()] + (int)p[5] / 10);
			f.Exploring.Remove(num);
			PetHomeOf(role).Score += (int)PetHomeExploreData["exploreScore"];
			return Ok(new JsonArray(PetHomeExploreData["award"].AsArray()
				.Select(a => AddToBag(role, (int)a["type"], (int)a["num"], (int)a["count"] * share)).ToArray()));
		}, 1218) && Register((r, sid) =>
		{
			// 1219 the exploring broken off while it runs.
			if (!inWorld.TryGetValue(sid, out var role)) return Fail(SessionLost);
			var f = PetFarmOf(role);
			int team = r.Int();
			if (!f.Exploring.TryGetValue(team, out var t)) return Fail("该队伍没有在探险");
			if (JavaTime(DateTimeOffset.Now) >= t.Over) return Fail("探险已结束，赶快去领取奖励吧");
			f.Exploring.Remove(team);
			return Ok("");
		}, 1219);

		static readonly bool workshopActs = Register((r, sid) =>
		{
			// 1205 the good at a place of the workshop: its box open, not sold, for its produce points.
			if (!inWorld.TryGetValue(sid, out var role)) return Fail(SessionLost);
			var w = WorkshopOf(role);
			int index = r.Int();
			var goods = WorkshopData["goods"].AsArray();
			if (index < 0 || index >= goods.Count) return Fail("没有这种物品");
			if (index + 1 > w.Opens) return Fail("该格子尚未开启");
			if (w.Sold.Contains(index)) return Fail("该物品已售完~");
			JsonNode good = goods[index];
			if (w.Points < (int)good[3]) return Fail("生产点数不够哦~");
			w.Points -= (int)good[3];
			w.Sold.Add(index);
			PetHomeOf(role).Score += (int)WorkshopData["exchangeScore"];
			return Ok(new JsonArray(AddToBag(role, (int)good[0], (int)good[1], (int)good[2])));
		}, 1205) && Register((r, sid) =>
		{
			// 1227 open a box: the next one, for its crystal stuff.
			if (!inWorld.TryGetValue(sid, out var role)) return Fail(SessionLost);
			var w = WorkshopOf(role);
			int box = r.Int();
			JsonNode cost = WorkshopData["boxCosts"][box.ToString()];
			if (cost == null) return Fail("没有这个格子");
			if (box <= w.Opens) return Fail("该格子已开启");
			if (box > w.Opens + 1) return Fail("请依次解锁");
			var h = PetHomeOf(role);
			if (h.Assets < (int)cost) return Fail("水晶资材不足，无法解锁");
			h.Assets -= (int)cost;
			w.Opens = box;
			return Ok("");
		}, 1227);
	}
}

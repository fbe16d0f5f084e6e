// Stand-in for the game's server (not rebuilt): the role's pets (in the login data) and the pet acts
// of the pet screen (rename, release), from data/pets.json; kept in memory per role. A new pet starts
// full: its hp/mp in the data are its maximum at its level and aptitudes (pet.txt). A pet given later
// (caught, exchanged, fused) comes from data/catch.json's pets.
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json.Nodes;

namespace GameServer
{
	static partial class Acts
	{
		static readonly Dictionary<int, JsonArray> petsOfRole = new Dictionary<int, JsonArray>();
		static int nextPetId = 50001;

		static JsonNode PetData => Data.Of("pets.json");

		/// <summary>The role's pets in the layout Pet(Role, JSONObject) reads: [id, number, nick, nature,
		/// exp, lv, hp, mp, free points, 5 added points, position (1 bag), 5 aptitudes, 6 cultivation
		/// values, [skill stone id per open skill box], [equipment id per open box], state].</summary>
		static JsonArray PetsOf(RoleRec role)
		{
			if (petsOfRole.TryGetValue(role.Id, out var pets)) return pets;
			pets = new JsonArray();
			foreach (JsonNode p in PetData["newRole"]["pets"].AsArray())
			{
				var a = new JsonArray(nextPetId++, (int)p["number"], (string)p["nick"], (int)p["nature"], 0, (int)p["lv"], (int)p["hp"], (int)p["mp"], (int)p["points"],
					0, 0, 0, 0, 0, 1);
				foreach (JsonNode v in p["aptitudes"].AsArray()) a.Add((int)v);
				for (int i = 0; i < 6; i++) a.Add(0);
				a.Add(new JsonArray(Enumerable.Repeat(0, (int)p["skillBoxes"]).Select(x => (JsonNode)x).ToArray()));
				a.Add(new JsonArray(Enumerable.Repeat(0, (int)p["equipBoxes"]).Select(x => (JsonNode)x).ToArray()));
				a.Add(0);
				pets.Add(a);
			}
			return petsOfRole[role.Id] = pets;
		}

		/// <summary>
		/// A new pet of the number (catch.json's pets: its nature, aptitudes, boxes, stone, full hp/mp) at
		/// the level joins the role's pets; gives it in the layout Pet(JSONObject, Role) reads: [id, number,
		/// lv, free points, nature, aptitudes, cultivation values, open skill boxes, id and number of the
		/// skill stone it starts with (petSkillStone.txt)].
		/// </summary>
		static JsonArray GivePet(RoleRec role, int number, int lv)
		{
			JsonNode p = Data.Of("catch.json")["pets"][number.ToString()];
			int id = nextPetId++, nature = (int)p["nature"];
			JsonNode[] apt = p["aptitudes"].AsArray().Select(a => (JsonNode)(int)a).ToArray();
			var given = new JsonArray(id, number, lv, 0, nature, new JsonArray(apt), new JsonArray(0, 0, 0, 0, 0, 0), (int)p["skillBoxes"], nextItemId++, (int)p["stone"]);
			if (role == null) return given;
			PetsOf(role).Add(PetRow(id, number, lv));
			return given;
		}

		/// <summary>A pet of the number (catch.json's pets) at the level in the login data's layout: full hp/mp, in the bag.</summary>
		static JsonArray PetRow(int id, int number, int lv)
		{
			JsonNode p = Data.Of("catch.json")["pets"][number.ToString()];
			var a = new JsonArray(id, number, "", (int)p["nature"], 0, lv, (int)p["hp"], (int)p["mp"], 0, 0, 0, 0, 0, 0, 1);
			foreach (JsonNode v in p["aptitudes"].AsArray()) a.Add((int)v);
			for (int i = 0; i < 6; i++) a.Add(0);
			a.Add(new JsonArray(Enumerable.Repeat(0, (int)p["skillBoxes"]).Select(x => (JsonNode)x).ToArray()));
			a.Add(new JsonArray(Enumerable.Repeat(0, (int)p["equipBoxes"]).Select(x => (JsonNode)x).ToArray()));
			a.Add(0);
			return a;
		}

		static JsonNode PetOf(string sid, int petId)
		{
			return inWorld.TryGetValue(sid, out var role) ? PetsOf(role).FirstOrDefault(p => (int)p[0] == petId) : null;
		}

		static readonly bool petActs = Register((r, sid) =>
		{
			int petId = r.Int();
			var pet = PetOf(sid, petId);
			if (pet == null) return Fail("宠物不存在");
			string name = r.Utf();
			int min = (int)PetData["nickName"]["min"], max = (int)PetData["nickName"]["max"];
			if (name.Trim().Length < min || name.Length > max) return Fail("宠物名需为" + min + "到" + max + "个字");
			pet[2] = name;
			return Ok("");
		}, 1002) && Register((r, sid) =>
		{
			var pet = PetOf(sid, r.Int());
			if (pet == null) return Fail("宠物不存在");
			pet.Parent.AsArray().Remove(pet);
			return Ok("");
		}, 1036);
	}
}

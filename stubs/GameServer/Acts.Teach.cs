// Stand-in for the game's server (not rebuilt): the functions a role has opened (act 351: the
// function numbers that the client found newly open, "n,n,..."), answered from the request. Each
// role's opened functions are kept in memory and given back in the login data (player[20]), after
// the new role's own (data/server.json's openedFunctions).
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;

namespace GameServer
{
	static partial class Acts
	{
		static readonly Dictionary<int, List<int>> roleOpenedFunctions = new Dictionary<int, List<int>>();

		static readonly bool openedFunctionsRoleData = AddRoleData((role, json) =>
		{
			if (roleOpenedFunctions.TryGetValue(role.Id, out var opened))
				json["player"][20] = IntArray(Data.Root["newRole"]["openedFunctions"].AsArray().Select(x => (int)x).Concat(opened));
		});

		// 351: the functions newly opened. Answer: empty.
		static readonly bool openFunctionActs = Register((r, sid) =>
		{
			if (!inWorld.TryGetValue(sid, out var role)) return Fail(SessionLost);
			if (!roleOpenedFunctions.TryGetValue(role.Id, out var opened)) roleOpenedFunctions[role.Id] = opened = new List<int>();
			foreach (string part in r.Utf().Split(',', System.StringSplitOptions.RemoveEmptyEntries))
				if (int.TryParse(part, out int number) && !opened.Contains(number)) opened.Add(number);
			return Ok("");
		}, 351);
	}
}

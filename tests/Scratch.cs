using System;
using System.Linq;
using UnityEngine;
using Xunit;
using Xunit.Abstractions;

public class Scratch : Play
{
	readonly ITestOutputHelper o;
	public Scratch(ITestOutputHelper o) { this.o = o; }

	[Fact]
	public void Enemy()
	{
		PlayerPrefs.SetFloat("NewRecord3", 10);
		Load("S01", 3);
		var enemy = Engine.Named("Enemy");
		for (int f = 0; f < 60 * 12; f++)
		{
			if (enemy.activeSelf) { var bs = Find<BarrierScript>(); bs.StopAllCoroutines(); foreach (var b in bs.barriers) b.gameObject.SetActive(false); }
			Engine.Frame();
			if (f % 6 == 0)
			{
				var rs = Engine.Objects.Where(g => g.name.StartsWith("Rocket ") && g.activeInHierarchy).Select(g => g.transform.position.ToString());
				var ers = Engine.Objects.Where(g => g.name.StartsWith("Enemy Rocket") && g.activeInHierarchy).Select(g => g.transform.position.ToString());
				o.WriteLine($"{Time.time:F2} dead={CarScript.dead} enemy={enemy.activeSelf} {enemy.transform.position} player={Engine.Named("Player").transform.position} rockets={string.Join(",", rs)} er={string.Join(",", ers)} Enemy={PlayerPrefs.GetInt("Enemy")} {Texts}");
			}
		}
		o.WriteLine(log.ToString());
	}
}

/*
 * Starts the game and checks its language tables: eight in a fixed order, equal text counts, no
 * printed error.
 */
using System.Linq;
using UnityEngine;
using Xunit;

// The start and the data the game loads.
public class StartTests
{
	[Fact]
	public void StartingLoadsEveryLanguageWithTheSameTexts()
	{
		using (GameRun game = new GameRun())
		{
			game.Wait(1.0f);

			Assert.Equal(8, game.Data.m_languages.Length);
			Assert.Equal(new[] { "_Fr", "_En", "_De", "_Es", "_It", "_Us", "_Ru", "_Pt" }, game.Data.m_languages.Select(l => l.m_language));
			Assert.All(game.Data.m_languages, l => Assert.Equal(game.Data.m_languages[0].m_texts.Count, l.m_texts.Count));
			Assert.DoesNotContain(Player.Printed, p => p.StartsWith("error"));
			// Text 31 differs between the first two languages, so distinct texts were loaded.
			Assert.NotEqual(game.Data.m_languages[0].m_texts[31], game.Data.m_languages[1].m_texts[31]);
		}
	}
}

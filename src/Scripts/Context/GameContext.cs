/*
 * Maps scene names to objects that report each scene's cameras. The deck builder, raid and game
 * scenes each have their own context; any other name falls back to one shared default.
 */
using System.Collections.Generic;
using Assets.Scripts.Engine;

namespace Assets.Scripts.Context
{
	public class GameContext : SimpleSingleton<GameContext>
	{
	    readonly Dictionary<string, ISceneContext> _sceneContexts = 
			new Dictionary<string, ISceneContext>();
		readonly ISceneContext _defaultContext;

		public GameContext()
		{
			_defaultContext = new DefaultSceneContex();
			_sceneContexts["DeckBuilderScene"] = new DeckBuilderContext();
			_sceneContexts["RaidScene"] = new RaidSceneContext();
			_sceneContexts["GameScene"] = new GameSceneContext();
		}

		public ISceneContext GetSceneContext(string sceneName)
		{
			// An unknown scene name returns the default context rather than null.
			return _sceneContexts.ContainsKey(sceneName) ? _sceneContexts[sceneName] : _defaultContext;
		}
	}
}

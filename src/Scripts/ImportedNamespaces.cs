// The game's own namespaces that its files import but whose types are not part of this code: declared here so
// that the using directives compile.

namespace AssetBundles.Error
{
}

namespace Assets.A_A_Test_place
{
}

namespace Assets.ModulesCollectExtension
{
}

namespace Assets.Scripts.Analytics.Affectors
{
}

namespace Assets.Scripts.AssetManagement.MaterialManagment
{
}

namespace Assets.Scripts.Common
{
}

namespace Assets.Scripts.Components.GameComponents
{
}

namespace Assets.Scripts.Content
{
}

namespace Assets.Scripts.ContentRoot.Data.Raid
{
}

namespace Assets.Scripts.Controllers.Battle
{
}

namespace Assets.Scripts.DataManagers
{
}

namespace Assets.Scripts.Engine.Async
{
}

namespace Assets.Scripts.Engine.BackEndServerConnection
{
}

namespace Assets.Scripts.Engine.BrainWars.Network.Packages
{
}

namespace Assets.Scripts.Engine.CardAnimation
{
}

namespace Assets.Scripts.Engine.Core
{
}

namespace Assets.Scripts.Engine.Gui
{
}

namespace Assets.Scripts.Engine.NovaEngine
{
}

namespace Assets.Scripts.Engine.Rest.Service
{
}

namespace Assets.Scripts.Engine.ServicesConnection
{
}

namespace Assets.Scripts.Engine.ServicesConnection.Interface
{
}

namespace Assets.Scripts.Engine.Tutorial
{
}

namespace Assets.Scripts.Environment
{
}

namespace Assets.Scripts.Extensions
{
}

namespace Assets.Scripts.Firebase
{
}

namespace Assets.Scripts.Friends
{
}

namespace Assets.Scripts.Game.API
{
}

namespace Assets.Scripts.Game.ArenaConfig
{
}

namespace Assets.Scripts.Game.Battle.CellEffects
{
}

namespace Assets.Scripts.Game.Cards
{
}

namespace Assets.Scripts.Game.Common
{
}

namespace Assets.Scripts.Game.Data.Common
{
}

namespace Assets.Scripts.Game.Data.GamePlayStuff.GameDecorations
{
}

namespace Assets.Scripts.Game.Data.Notice
{
}

namespace Assets.Scripts.Game.Enums
{
}

namespace Assets.Scripts.Game.Exceptions
{
}

namespace Assets.Scripts.Game.GameActions.Deprecated
{
}

namespace Assets.Scripts.Game.Game_Points
{
}

namespace Assets.Scripts.Game.Inside
{
}

namespace Assets.Scripts.Game.Lobby
{
}

namespace Assets.Scripts.Game.Managers
{
}

namespace Assets.Scripts.Game.Meta
{
}

namespace Assets.Scripts.Game.Models
{
}

namespace Assets.Scripts.Game.Network
{
}

namespace Assets.Scripts.Game.Outside
{
}

namespace Assets.Scripts.Game.Prefs
{
}

namespace Assets.Scripts.Game.PromoActions
{
}

namespace Assets.Scripts.Game.Scenario
{
}

namespace Assets.Scripts.Game.Tutorial.Scenarios
{
}

namespace Assets.Scripts.Game.TutorialDetails
{
}

namespace Assets.Scripts.Game.UI.ViewControllers.Window
{
}

namespace Assets.Scripts.Game.UIElements
{
}

namespace Assets.Scripts.Game.Units
{
}

namespace Assets.Scripts.Game.User
{
}

namespace Assets.Scripts.Game.Window
{
}

namespace Assets.Scripts.Game.XSF
{
}

namespace Assets.Scripts.GameAndUI.InGame
{
}

namespace Assets.Scripts.Localization.UI
{
}

namespace Assets.Scripts.Managers
{
}

namespace Assets.Scripts.MenuControllers
{
}

namespace Assets.Scripts.Platforms.Analytics
{
}

namespace Assets.Scripts.Platforms.Deeplink
{
}

namespace Assets.Scripts.Quests
{
}

namespace Assets.Scripts.RestSupport.Requests
{
}

namespace Assets.Scripts.SceneControllers
{
}

namespace Assets.Scripts.Social
{
}

namespace Assets.Scripts.Thread
{
}

namespace Assets.Scripts.Tools
{
}

namespace Assets.Scripts.UI.BlackMarket
{
}

namespace Assets.Scripts.UI.Common
{
}

namespace Assets.Scripts.UI.Core.Button
{
}

namespace Assets.Scripts.UI.Core.UiInfluenceBinder
{
}

namespace Assets.Scripts.UI.Dialog
{
}

namespace Assets.Scripts.UI.Enums
{
}

namespace Assets.Scripts.UI.Global
{
}

namespace Assets.Scripts.UI.Indents
{
}

namespace Assets.Scripts.UI.Models.Tooltip
{
}

namespace Assets.Scripts.UI.Panels.Game
{
}

namespace Assets.Scripts.UI.SceneContollers.Base
{
}

namespace Assets.Scripts.UI.Screens.InGame.BattleTimer
{
}

namespace Assets.Scripts.UI.Tooltips
{
}

namespace Assets.Scripts.UI.Tutorial
{
}

namespace Assets.Scripts.UI.Windows.Popups
{
}

namespace Assets.Scripts.UI._2D
{
}

namespace Assets.Scripts.Ui
{
}

namespace Assets.Scripts.add_components
{
}

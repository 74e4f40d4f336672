// Stand-in for the namespaces the game only imports and never takes a type from (JsonFx.Json, CodeStage.AntiCheat.ObscuredTypes, P31RestKit, DigitalRuby.SoundManagerNamespace, UnityEngine.UI.Extensions, HoloUtils, tk2dRuntime.TileMap): one placeholder each so the using directives compile.

// The JsonFx serializer: imported by the analytics code, no type used.
namespace JsonFx.Json
{
    internal static class JsonFxJsonNamespacePlaceholder
    {
    }
}

// The Anti-Cheat Toolkit's obscured types: imported by DeckEditor, no type used.
namespace CodeStage.AntiCheat.ObscuredTypes
{
    internal static class ObscuredTypesNamespacePlaceholder
    {
    }
}

// Prime31's REST kit: imported by the tutorial and GlobalManager code, no type used.
namespace P31RestKit
{
    internal static class P31RestKitNamespacePlaceholder
    {
    }
}

// DigitalRuby's SoundManager: imported by NewsElement, no type used.
namespace DigitalRuby.SoundManagerNamespace
{
    internal static class SoundManagerNamespacePlaceholder
    {
    }
}

// The Unity UI Extensions package: imported by InstantNotificationMessage, no type used.
namespace UnityEngine.UI.Extensions
{
    internal static class UIExtensionsNamespacePlaceholder
    {
    }
}

// A HOTween helper namespace: imported by DeckManager, no type used.
namespace HoloUtils
{
    internal static class HoloUtilsNamespacePlaceholder
    {
    }
}

// 2D Toolkit's tile-map runtime: imported by one file, no type used.
namespace tk2dRuntime.TileMap
{
    internal static class TileMapNamespacePlaceholder
    {
    }
}

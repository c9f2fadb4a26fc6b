namespace OpenAiAddin.AiImages;

/// <summary>
/// A saved image prompt, kept in the settings' RecentImagePrompts.
/// </summary>
public class ImagePrompt
{
}

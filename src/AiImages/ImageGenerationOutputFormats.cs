/*
 * Names three output formats: a URL, Base64 data, or none.
 */
namespace OpenAiAddin.AiImages;

public enum ImageGenerationOutputFormats
{
    Url,
    Base64,
    None
}

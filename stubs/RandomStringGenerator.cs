// Stand-in for the host application's random string generator, which can't be had: draws each
// character at random from the character sets that the flags choose.
using System.Security.Cryptography;

namespace DalleRio.Application.Utilities.Random;

[Flags]
public enum StringGeneratorOptions
{
    LowerCaseLetters = 1 << 0,
    Numbers = 1 << 1
}

public interface IRandomStringGenerator
{
    string Generate(int length, StringGeneratorOptions includeFlags);
}

[Binding(typeof(IRandomStringGenerator))]
public class RandomStringGenerator : IRandomStringGenerator
{
    public string Generate(int length, StringGeneratorOptions includeFlags)
    {
        var characters = (includeFlags.HasFlag(StringGeneratorOptions.LowerCaseLetters) ? "abcdefghijklmnopqrstuvwxyz" : "")
                         + (includeFlags.HasFlag(StringGeneratorOptions.Numbers) ? "0123456789" : "");

        return RandomNumberGenerator.GetString(characters, length);
    }
}

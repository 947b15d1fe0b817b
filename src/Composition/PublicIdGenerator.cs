/*
 * Produces a public id that is not already in a given set, built from a prefix, a generated core
 * and a suffix. Generate picks the strategy from the options. The random strategies draw
 * six-character cores and retry on collision, while the incremental strategy takes the lowest free
 * number.
 */
using DalleRio.Application.Utilities.Random;
using Microsoft.Extensions.DependencyInjection;
using System.Collections.Generic;
using System.Linq;

namespace DalleRio.Application.Menu.Composition
{
    /// <summary>
    /// Registered as a singleton; its only state is the injected readonly generator.
    /// </summary>
    [Binding(typeof(IPublicIdGenerator), Lifetime = ServiceLifetime.Singleton)]
    public class PublicIdGenerator : IPublicIdGenerator 
    {
        private readonly IRandomStringGenerator _randomStringGenerator;

        public PublicIdGenerator(IRandomStringGenerator randomStringGenerator)
        {
            _randomStringGenerator = randomStringGenerator;
        }

        public string Generate(PublicIdGeneratorOptions publicIdGeneratorOptions, IEnumerable<string> currentPublicIds)
        {
            // Options must be non-null because their property is read directly. An unset or
            // unlisted PublicIdGeneratorType falls back to the incremental strategy.
            return publicIdGeneratorOptions.PublicIdGeneratorType switch
            {
                PublicIdGeneratorTypes.Incremental => GenerateUsingIncremental(publicIdGeneratorOptions, currentPublicIds),
                PublicIdGeneratorTypes.RandomNumeric => GenerateUsingRandomNumeric(publicIdGeneratorOptions, currentPublicIds),
                PublicIdGeneratorTypes.RandomAlphaNumeric => GenerateUsingRandomAlphaNumeric(publicIdGeneratorOptions, currentPublicIds),
                _ => GenerateUsingIncremental(publicIdGeneratorOptions, currentPublicIds)
            };
        }

        private string GenerateUsingRandomAlphaNumeric(PublicIdGeneratorOptions publicIdGeneratorOptions, IEnumerable<string> currentPublicIds)
        {
            string randomPublicId;
            string publicId;

            // Repeats until the built id is absent from currentPublicIds, which is enumerated
            // again on every check. A null Prefix or Suffix concatenates as empty, so "T" +
            // "a1b2c3" + null gives "Ta1b2c3".
            do
            {
                randomPublicId = _randomStringGenerator.Generate(length: 6, includeFlags: StringGeneratorOptions.LowerCaseLetters | StringGeneratorOptions.Numbers);
                publicId = publicIdGeneratorOptions.Prefix + randomPublicId + publicIdGeneratorOptions.Suffix;
            }
            while (currentPublicIds.Contains(publicId));

            return publicId;
        }

        private string GenerateUsingRandomNumeric(PublicIdGeneratorOptions publicIdGeneratorOptions, IEnumerable<string> currentPublicIds)
        {
            string randomPublicId;
            string publicId;

            do
            {
                // Same retry loop as the alphanumeric strategy, but with digits only.
                randomPublicId = _randomStringGenerator.Generate(length: 6, includeFlags: StringGeneratorOptions.Numbers);
                publicId = publicIdGeneratorOptions.Prefix + randomPublicId + publicIdGeneratorOptions.Suffix;
            }
            while (currentPublicIds.Contains(publicId));

            return publicId;
        }

        private string GenerateUsingIncremental(PublicIdGeneratorOptions publicIdGeneratorOptions, IEnumerable<string> currentPublicIds)
        {
            // Returns the first free number counting from 1 and so fills gaps: with prefix "T" and
            // existing {"T1", "T3"}, the result is "T2".
            for (var i = 1; i < int.MaxValue; i++)
            {
                var publicId = $"{publicIdGeneratorOptions.Prefix}{i}{publicIdGeneratorOptions.Suffix}";

                if (currentPublicIds.Contains(publicId).Not())
                {
                    return publicId;
                }
            }

            // Reached only when every number up to int.MaxValue - 1 is taken.
            return GenerateUsingRandomAlphaNumeric(publicIdGeneratorOptions, currentPublicIds);
        }
    }
}

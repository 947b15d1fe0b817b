/*
 * Builds a MenuDiff from a diff context for one language and sales channel.
 */
using DalleRio.Application.Localization;

using System;

namespace DalleRio.Application.Menu.Differ
{
    public interface IMenuDiffEngine
    {
        MenuDiff GenerateMenuDiff(MenuDiffContext context, SupportedLanguages language, Guid salesChannelId);
    }
}

/*
 * Builds a menu engine for one menu, preferred language, sales channel, sales area and product
 * line.
 */
using DalleRio.Application.Localization;

using System;

namespace DalleRio.Application.Menu.Engine
{
    public interface IMenuEngineFactory
    {
        IMenuEngine Create(Menu menu, SupportedLanguages preferredLanguage, Guid salesChannelId, Guid salesAreaId, Guid productLineId);
    }
}

/*
 * Defines a text entity drawn with the Candara10 font, covering Latin and Cyrillic letters, digits
 * and punctuation in 14 by 16 cells. Its width map sorts characters into width groups from 3 to
 * 12, all narrower than the cell.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using MonoGame.FourEngine.Entities;
using MonoGame.FourEngine.Resources;

namespace LeMangeurDEnfants.Core.Entities
{
    public class CandaraText : TextEntity
    {
        /// <summary>
        /// Builds a new FontDefinition object each time the property is read.
        /// </summary>
        protected override FontDefinition FontDefinition => new FontDefinition
        {
            Alphabet =
                "ABCDEFGHIJKLMNOPQRSTUVWXYZabcdefghijklmnopqrstuvwxyzЙЦУКЕНГШЩЗХЪФЫВАПРОЛДЖЭЯЧСМИТЬБЮЁйцукенгшщзхъфывапролджэячсмитьбюё0123456789.,;:?!-_~#\"'&()[]|`\\/@°+=*$£€<>%",
            FileName = Resources.Fonts.Candara10,
            Size = new Point(14, 16),
            WidthMap = new Dictionary<int, string>
            {
                {3, "I"},
                {4, "il.,;:!'|"},
                {5, "j-[]`\\/°г"},
                {6, "EFJLfrstЕГЁз?\"()$€1"},
                {7, "BDHKNPRSTZacdehknquvxyzЙКНЗВПРЯИТЬБйукенхваплэячситьё02345789~#+=*£<>%"},
                {8, "CGUVXYbgopЦУХЫЛЭЧСцъыродб_6"},
                {9, "AOQШЪФАОДшфжмю&"},
                {10, "MmwЩМЮщ"},
                {11, "WЖ"},
                {12, "@"}
            }
        };
    }
}

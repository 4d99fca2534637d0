/*
 * Holds one record of caption texts with an integer Id: five numbered process tag captions plus a
 * description caption, repeated for each of the NL, EN and FR suffix groups. Every caption is a
 * nullable string and nothing here assigns them, so a new instance starts with all eighteen null.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace WellaTra
{
    [Serializable]
    public class GlobalSettings
    {
        /// <summary>
        /// The empty constructor leaves every caption null, so readers must handle null rather than
        /// expect empty strings.
        /// </summary>
        public GlobalSettings()
        { }
        public int Id { get; set; }

        public string? CaptionProcessTag1NL { get; set; }

        public string? CaptionProcessTag2NL { get; set; }

        public string? CaptionProcessTag3NL { get; set; }

        public string? CaptionProcessTag4NL { get; set; }

        public string? CaptionProcessTag5NL { get; set; }

        /// <summary>
        /// The misspelling Desription is part of the property name in all three groups, so
        /// references must use it exactly as written.
        /// </summary>
        public string? CaptionProcessTagDesriptionNL { get; set; }
        public string? CaptionProcessTag1EN { get; set; }

        public string? CaptionProcessTag2EN { get; set; }

        public string? CaptionProcessTag3EN { get; set; }

        public string? CaptionProcessTag4EN { get; set; }

        public string? CaptionProcessTag5EN { get; set; }

        public string? CaptionProcessTagDesriptionEN { get; set; }
        public string? CaptionProcessTag1FR { get; set; }

        public string? CaptionProcessTag2FR { get; set; }

        public string? CaptionProcessTag3FR { get; set; }

        public string? CaptionProcessTag4FR { get; set; }

        public string? CaptionProcessTag5FR { get; set; }

        public string? CaptionProcessTagDesriptionFR { get; set; }

    }
}

/*
 * Carries per-activity display options, here only whether the status bar is shown.
 */
namespace jalrofen.core.config;

struct activity_props
{
    public bool showStatusBar { get; set; }
}

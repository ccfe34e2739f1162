/*
 * Maps each of the four StageMode values to a display name, and GetLowerName lowercases that name.
 * Any other value throws InvalidOperationException, so a new mode needs a case here before either
 * method is called with it.
 */
using System;

namespace fill {

    public static class StageModeExtension {
        public static string GetName(this StageMode stageMode) {
            switch (stageMode) {
            case StageMode.Beginner:
                return "Beginner";
            case StageMode.Expert:
                return "Expert";
            case StageMode.Professional:
                return "Professional";
            case StageMode.Master:
                return "Master";
            default:
                throw new InvalidOperationException("Mode not found.");
            }
        }

        public static string GetLowerName(this StageMode stageMode) {
            return stageMode.GetName().ToLower();
        }
    }
}

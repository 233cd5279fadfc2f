namespace jalrofen.apps.view {
    /// <summary>A view that reads its properties again from the model it shows (a card after one of its values was set).</summary>
    interface PropsReceiver {
        /// <summary>
        /// Takes no arguments; the view reads its model itself.
        /// </summary>
        void receiveProps();
    }
}

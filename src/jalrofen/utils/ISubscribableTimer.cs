/*
 * Contract for a frame timer whose actions are added and removed by key.
 */
using System;

namespace jalrofen.utils;

internal interface ISubscribableTimer {
    void subscribe(object key, Action a);
    void unsubscribe(object key);
    void start(int millisecondsPerFrame);
}

namespace MovementEffects
{
    // Timing Segments
    public enum Segment { Update, FixedUpdate, LateUpdate, SlowUpdate }
}

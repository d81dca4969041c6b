namespace Lock
{
}

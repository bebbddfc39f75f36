/*
 * Stand-in for KERNEL32.dll's EncodePointer and DecodePointer, which Linux does not have.
 * Frida.dll.config maps Module1's two externs to this library under Mono.
 * Each pointer is mixed with a value chosen once per process, so Decode(Encode(p)) == p and an
 * encoded pointer means nothing to another process.
 */
#include <stdint.h>
#include <stdlib.h>
#include <sys/random.h>

static uintptr_t process_cookie;

__attribute__((constructor)) static void choose_process_cookie(void)
{
    if (getentropy(&process_cookie, sizeof process_cookie) != 0)
        abort();
}

void *EncodePointer(void *ptr)
{
    return (void *)((uintptr_t)ptr ^ process_cookie);
}

void *DecodePointer(void *ptr)
{
    return (void *)((uintptr_t)ptr ^ process_cookie);
}

/*
 * The installer's own native helper: tells whether the processor has SSE4.2 (CPUID leaf 1, ECX
 * bit 20). A processor that is not x86 has no SSE4.2, so the answer there is 0.
 */
#if defined(_MSC_VER) && (defined(_M_X64) || defined(_M_IX86))
#include <intrin.h>
#elif defined(__x86_64__) || defined(__i386__)
#include <cpuid.h>
#endif

#ifdef _WIN32
#define EXPORT __declspec(dllexport)
#else
#define EXPORT
#endif

EXPORT int IsSSE42OrLater(void)
{
#if defined(_MSC_VER) && (defined(_M_X64) || defined(_M_IX86))
    int info[4];
    __cpuid(info, 1);
    return (info[2] >> 20) & 1;
#elif defined(__x86_64__) || defined(__i386__)
    unsigned int eax, ebx, ecx, edx;
    return __get_cpuid(1, &eax, &ebx, &ecx, &edx) && ((ecx >> 20) & 1);
#else
    return 0;
#endif
}

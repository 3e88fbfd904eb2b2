# Builds the stand-ins in this folder into the shared libraries that Mono looks for, in the folder named by $1.
for c in "$(dirname "$0")"/*.c; do gcc -shared -fPIC -o "$1/lib$(basename "$c" .c).so" "$c" || exit 1; done

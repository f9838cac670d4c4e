# Build, test and run MELLETRA on Linux: .NET SDK builds the net48 projects, Mono runs them.
export MONO_IOMAP := all

SOLUTION_PROJECTS := src/MELLETRA.csproj tests/MELLETRA.Tests.csproj
RUN_DIR := $(CURDIR)/.run

.PHONY: build test services stop clean

build: node_modules/.package-lock.json
	dotnet build tests/MELLETRA.Tests.csproj

# The web libraries src/Properties/Resources.resx embeds: installed again only when the lock file changes.
node_modules/.package-lock.json: package.json package-lock.json
	npm ci

# Starts what the tests need, runs them, always stops what it started and keeps the tests' status.
test: build
	$(MAKE) --no-print-directory services
	dotnet test --no-build tests/MELLETRA.Tests.csproj; status=$$?; \
	$(MAKE) --no-print-directory stop; exit $$status

services:
	mkdir -p $(RUN_DIR)

stop:
	-@for f in $(RUN_DIR)/*.pid; do [ -f "$$f" ] && kill `cat $$f` 2>/dev/null; rm -f "$$f"; done; true

clean:
	rm -rf src/bin src/obj stubs/bin stubs/obj tests/bin tests/obj $(RUN_DIR)
